/*
 * Empty class with no state; ITypeInformation returns it from a cast.
 */
namespace BridgeInterface
{
    public class AppCallbackItemStub
    {
    }
}
