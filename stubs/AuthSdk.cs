// A stand-in for the native sign-in SDK, which is not part of this project.
namespace AuthSdk
{
    public struct IMclAuth
    {
    }
}
