// Stand-in for the Uniblocks voxel engine, with only the members the game's scripts call. The
// blocks are engine assets, so Engine.Blocks starts empty and tests set it; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uniblocks
{
    public class Engine
    {
        public static Voxel[] Blocks = new Voxel[0];
        public static bool EditMode;
        public static int savedWorlds;
        public static int resetWorlds;

        public static void SaveWorldInstant()
        {
            savedWorlds++;
        }

        public static void ResetWorld()
        {
            resetWorlds++;
        }
    }

    public class Voxel
    {
        public enum Category
        {
            basic = 1,
            organic = 2,
            custom = 3
        }

        public int priority;
        public Vector2[] VTexture = { new Vector2(0f, 0f) };
        public Category blockCategory = Category.basic;

        public int GetID()
        {
            return Array.IndexOf(Engine.Blocks, this);
        }
    }

    public static class ExampleInventory
    {
        public static ushort HeldBlock;
        public static int HeldPattern = -1;
    }

    public static class VoxelSprite
    {
        private static readonly Dictionary<Voxel, Sprite> sprites = new Dictionary<Voxel, Sprite>();

        /// <summary>
        /// One blank placeholder sprite per block, since there is no renderer here.
        /// </summary>
        public static Sprite GetVoxelSprite(Voxel voxel)
        {
            if (!sprites.TryGetValue(voxel, out var sprite))
                sprites[voxel] = sprite = new Sprite { name = "voxel" };
            return sprite;
        }
    }
}
