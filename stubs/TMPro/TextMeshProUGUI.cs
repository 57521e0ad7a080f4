// Stand-in for TMPro.TextMeshProUGUI (plain engine stand-in: keeps what the game sets).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
