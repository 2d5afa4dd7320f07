/// <summary>
/// A uiButton subclass that adds nothing of its own.
/// </summary>
public class uiHeroButton : uiButton
{
}
