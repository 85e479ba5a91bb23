/* Stand-in of the Unity engine's TextMesh Pro text components. */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] internal string _text = "";

        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
