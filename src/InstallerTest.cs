/*
 * Empty installer class that adds nothing to the base Installer behavior.
 */
using System.Configuration.Install;

namespace TelriNo
{
    internal class InstallerTest : Installer
    {
    }
}
