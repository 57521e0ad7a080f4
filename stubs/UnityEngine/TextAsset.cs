// Stand-in for UnityEngine.TextAsset (plain engine stand-in: keeps the text from data).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
        }
    }
}
