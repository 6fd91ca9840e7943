// Stand-in for TextMeshPro's TMP_InputField: no field takes keyboard focus here (the host sets texts whole).
namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public bool isFocused => false;
    }
}
