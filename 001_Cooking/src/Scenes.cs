/// <summary>
/// Maps an Enum value to a name by indexing sceneNames with the value's integer.
/// </summary>
public class Scenes
{
    public static string[] sceneNames = {"Test", "Test"};
    
    public string GetSceneName(Enum sceneEnum)
    {
        return sceneNames[(int)sceneEnum];
    }
    
    public enum Enum
    {
        Test,
        Scene1
    }
}
