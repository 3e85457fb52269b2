/// <summary>
/// Special modes a game can be played in; GameRules keeps one flag per member.
/// </summary>
public enum SpecialMode
{
	FreezeDrop
}
