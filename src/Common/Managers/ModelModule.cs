/*
 * Base for settings modules: the manager has each fill the description, then gives them the model
 * and the shared ad-free context, then notifies them.
 */
using Common.Json;

namespace Common.Managers
{
    public class ModulesContext
    {
        public bool isAdsFree;
    }

    public class ModelModule
    {
        public ModulesContext contextIAP;
        public Model settings;

        public virtual void FillModelDescription(Model.ModelDescription descriptions)
        {
        }

        public virtual void OnModelDownloaded()
        {
        }
    }
}
