/*
 * Static access to the runtime variables that KickStarter holds.
 */
namespace AC
{
	public partial class RuntimeVariables
	{
		public static RuntimeVariables Get()
		{
			return KickStarter.runtimeVariables;
		}
	}
}
