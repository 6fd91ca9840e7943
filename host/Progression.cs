// Progression in the player prefab as the editor held it: in the trait tree window, a button per spec in the spec
// panel (a spec is chosen once, on the server) and the button that resets spec and traits.
using UnityEngine;

static class Progression
{
    public static void SpecButtons(TraitPointSpecScript spec, Transform window)
    {
        Transform panel = spec.specSelection.transform;
        Ui.Button("BlueSpecButton", panel, "Choose", spec.SpecIntoBlueServerRpc);
        Ui.Button("GreenSpecButton", panel, "Choose", spec.SpecIntoGreenServerRpc);
        Ui.Button("RedSpecButton", panel, "Choose", spec.SpecIntoRedServerRpc);
        Ui.Button("ResetTraitsButton", window, "Reset", spec.ResetTraitsAndSpecsClient);
    }
}
