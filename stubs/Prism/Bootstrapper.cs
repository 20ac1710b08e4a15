// Stand-in for Prism 4's bootstrapper (Prism is not served): own code written from the program's calls.
namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Base of the bootstrappers: Run builds the container, the shell and the modules.
    /// </summary>
    public abstract class Bootstrapper
    {
        public abstract void Run();
    }
}
