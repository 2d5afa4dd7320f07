/// <summary>
/// The rules a battle can have, each shown as an icon in the battle preview.
/// </summary>
public enum GameModifiers
{
	Time,
	Move,
	DirectionChanger,
	Holes,
	Goo,
	Bomb,
	Ice,
	Rock
}
