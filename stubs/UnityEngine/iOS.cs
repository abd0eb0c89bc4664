// Stand-in for Unity (UnityEngine.iOS): iOS-only services; not available on this machine.
namespace UnityEngine.iOS
{
	/// <summary>
	/// Each member here returns false and records nothing, while Unity's ReplayKit records the
	/// screen on supported iOS devices.
	/// </summary>
	public static class ReplayKit
	{
		public static bool isRecording { get { return false; } }
		public static bool recordingAvailable { get { return false; } }

		public static bool CanRecord()
		{
			return false;
		}

		public static bool StartRecording(bool enableMicrophone = false)
		{
			return false;
		}

		public static bool StopRecording(bool discard = false)
		{
			return false;
		}

		public static bool Discard()
		{
			return false;
		}

		public static bool Preview()
		{
			return false;
		}
	}
}
