/// <summary>
/// Holds Unity tag names as string constants so that code compares tags without repeating literals.
/// Untagged, Respawn, Finish, EditorOnly, MainCamera, Player and GameController are Unity's
/// built-in tags. The rest must exist with the same spelling in the project's Tag Manager, since
/// tags are matched by exact string.
/// </summary>
public class Tags
{
	public const string Untagged = "Untagged";
	public const string Respawn = "Respawn";
	public const string Finish = "Finish";
	public const string EditorOnly = "EditorOnly";
	public const string MainCamera = "MainCamera";
	public const string Player = "Player";
	public const string GameController = "GameController";
	public const string Food = "Food";
	public const string PanColliderForFood = "PanColliderForFood";
	public const string FryPan = "FryPan";
	public const string EmptyContainer = "EmptyContainer";
	public const string Beef = "Beef";
	public const string Garlic = "Garlic";
	public const string LargeScallion = "LargeScallion";
	public const string RedPepper = "RedPepper";
	public const string GreenPepper = "GreenPepper";
	public const string Oil = "Oil";
	public const string Salt = "Salt";
	public const string SoySauce = "SoySauce";
	public const string Water = "Water";
	public const string Bench = "Bench";
	public const string ServePlate = "ServePlate";
	public const string Starch = "Starch";
	public const string BgOverlay = "BgOverlay";
}
