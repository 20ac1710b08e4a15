// Stand-in for Prism 4's modules (Prism is not served): own code written from the program's calls.
using System;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    using Microsoft.Practices.Prism.Modularity;

    /// <summary>
    /// Exports the class to MEF as an IModule, so the bootstrapper finds and initializes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public Type ModuleType { get; private set; }

        public ModuleExportAttribute(Type moduleType)
            : base(typeof(IModule))
        {
            ModuleType = moduleType;
        }
    }
}
