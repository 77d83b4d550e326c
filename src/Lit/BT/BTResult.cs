/*
 * Result values Failure 1, Running 2, Success 3; default zero matches none.
 */
namespace Lit.BT
{
    public enum BTResult { Running = 2, Failure = 1, Success = 3 }
}
