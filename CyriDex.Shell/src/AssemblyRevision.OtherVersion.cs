/*
 * Holds the version parts, combined version strings, a build-time string and two revision flags as
 * compile-time constants in a static class with no methods.
 */
using System.Windows.Interop;
using System.Windows.Threading;
using GlobalHotKey;
using System.ServiceModel;
using System.Windows;
using CyriDex.UI.Helpers;
using CyriDex.Business.Services.SM;


static class AssemblyRevision
{
    public const string Major = "1";
    public const string Minor = "0";
    public const string Build = "0";
    public const string Revision = "52713";
    /// <summary>
    /// These combined strings are literals and are not built from the parts above, so changing any
    /// part needs a matching edit here.
    /// </summary>
    public const string MainVersion = "1.0.0.52713";
    public const string FullVersion = "1.0.0.52713";
    public const string BuildTime = "2015-07-06";
    public const string RevisionRange = "52713";
    public const bool RevisionMixed = false;
    public const bool RevisionModified = true;
}
