// Stand-in for the Spine runtime and the studio libraries SRVR and HelperFunctions: src only
// imports these namespaces, so each holds one empty placeholder type.
namespace Spine.Unity
{
	internal static class Placeholder
	{
	}
}

namespace SRVR
{
	internal static class Placeholder
	{
	}
}

namespace HelperFunctions
{
	internal static class Placeholder
	{
	}
}
