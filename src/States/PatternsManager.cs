/*
 * A manager holding pattern sprites; the array stays empty until something assigns it.
 */
using Common.Managers;
using UnityEngine;

namespace States
{
    public class PatternsManager : Manager
    {
        public Sprite[] patternSprites = new Sprite[0];
    }
}
