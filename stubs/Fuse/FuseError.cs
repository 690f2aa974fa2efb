// Stands in for the Fuse SDK's FuseMisc.FuseError (why a session could not start).
namespace FuseMisc
{
	public enum FuseError
	{
		NONE,
		NOT_CONNECTED,
		REQUEST_FAILED,
		SERVER_ERROR
	}
}
