/// <summary>
/// Builds a modifier's names by prefix: Goo gives GameMode_Goo and tooltip_gamemode_goo.
/// </summary>
public static class GameModifiersExtensions
{
	public static string AsSpriteIcon(this GameModifiers modifier)
	{
		return "GameMode_" + modifier;
	}

	public static string AsTooltipLocalisationCode(this GameModifiers modifier)
	{
		return "tooltip_gamemode_" + modifier.ToString().ToLowerInvariant();
	}
}
