/*
 * One-method contract taking a function table as an int value.
 */
namespace BridgeInterface
{
    public interface IMethodTools
    {
        void InitializeFunctionTable(int table);
    }
}
