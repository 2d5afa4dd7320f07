// uiBattleButton.cs names this namespace; none of the game's types need to live in it.
namespace Briteto.Data
{
}
