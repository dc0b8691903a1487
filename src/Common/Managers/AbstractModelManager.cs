using System.Collections.Generic;
using Common.Json;

namespace Common.Managers
{
    /// <summary>
    /// Builds the settings model from its modules' descriptions. There is no settings server, so
    /// the model holds the defaults.
    /// </summary>
    public abstract class AbstractModelManager : Manager
    {
        public ModulesContext modulesContext = new ModulesContext();

        protected abstract int modelVersion { get; }

        protected abstract List<ModelModule> ConstructModelModules();

        private void Awake()
        {
            var modules = ConstructModelModules();
            var description = new Model.ModelDescription();
            foreach (var module in modules)
                module.FillModelDescription(description);
            var settings = new Model(description);
            foreach (var module in modules)
            {
                module.settings = settings;
                module.contextIAP = modulesContext;
            }
            foreach (var module in modules)
                module.OnModelDownloaded();
        }
    }
}
