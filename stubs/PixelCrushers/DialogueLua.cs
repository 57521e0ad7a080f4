// Stand-in for PixelCrushers.DialogueSystem.DialogueLua: the Variable table that conditions and scripts read.
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueLua
    {
        // Sets Variable[variable] (numbers become Lua numbers, bools booleans, strings strings).
        public static void SetVariable(string variable, object value)
        {
            Lua.Variables.Set(variable, Lua.ToLua(value));
        }
    }
}
