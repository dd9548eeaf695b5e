// Stand-in for SimpleJSON's JSON entry point (legacy wiki API): parses text into a JSONNode tree.
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
