/*
 * An empty interface: it declares no members and serves only as a type.
 */
namespace Lib.GameEngine.Inputs
{
	public interface IInputManager
	{
	}
}
