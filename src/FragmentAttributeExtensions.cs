public static class FragmentAttributeExtensions
{
	public static string AsSprite(this Fragment.Attribute attribute)
	{
		return "Attribute_" + attribute;
	}

	/// <summary>
	/// The audio event of an attribute with an effect of its own; empty for the others.
	/// </summary>
	public static string AsSoundEventName(this Fragment.Attribute attribute)
	{
		switch (attribute)
		{
			case Fragment.Attribute.Explosion:
			case Fragment.Attribute.Burn:
			case Fragment.Attribute.Zap:
			case Fragment.Attribute.Freeze:
			case Fragment.Attribute.Regenerate:
				return "SFX/Fragment/" + attribute;
			default:
				return string.Empty;
		}
	}
}
