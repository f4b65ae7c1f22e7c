/*
 * An element whose stylus plug-ins can be reached from outside.
 */
using System.Windows.Input.StylusPlugIns;

namespace Sytazo.Windows.Input
{
    /// <summary>
    /// Gives access to the stylus plug-ins of an input source.
    /// </summary>
    public interface IStylusPlugInSource
    {
        /// <summary>
        /// Gets the stylus plug-ins that receive the source's stylus input.
        /// </summary>
        StylusPlugInCollection StylusPlugIns { get; }
    }
}
