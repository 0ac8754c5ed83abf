// Stand-in for Unity's UI module, which can't run here: only the members that src/, the start in
// example/ and the tests call. Nothing is drawn; the start prints the texts as the screen.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public enum ContentType
        {
            IntegerNumber,
            Alphanumeric
        }

        public string text = "";
        public ContentType contentType;
    }
}
