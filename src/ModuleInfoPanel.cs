/*
 * Switches between three mutually exclusive views: a default text, a buildable module's details
 * and a placed module's details.
 */
using UnityEngine;

public class ModuleInfoPanel : MonoBehaviour
{
    public CanvasFader defaultInfo;
    public ModuleDetails moduleDetails;
    public ModuleInstanceDetails instanceDetails;

    public void ShowDefault() {
        defaultInfo.Visible = true;
        moduleDetails.Visible = false;
        instanceDetails.Visible = false;
    }

    public void ShowBuildDetails (ShipModule module) {
        defaultInfo.Visible = false;
        instanceDetails.Visible = false;

        moduleDetails.Module = module;
        // With a null module all three views stay hidden, since the other two were just turned
        // off.
        if (module != null) {
            moduleDetails.Visible = true;
        }
    }

    public void ShowInstanceDetails (ShipModule module) {
        defaultInfo.Visible = false;
        moduleDetails.Visible = false;

        instanceDetails.Module = module;
        if (module != null) {
            instanceDetails.Visible = true;
        }
    }
}
