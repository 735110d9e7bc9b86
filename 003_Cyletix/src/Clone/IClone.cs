/*
 * Declares a Clone method whose result is typed as T.
 */
namespace Cyletix.Clone
{
    public interface IClone<T>
    {
        T Clone();
    }
}
