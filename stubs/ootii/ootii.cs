// Stand-in for the ootii camera, message and helper packages: their namespaces only, which src imports and does not use.
namespace com.ootii.Cameras
{
}

namespace com.ootii.Messages
{
}

namespace com.ootii.Helpers
{
}
