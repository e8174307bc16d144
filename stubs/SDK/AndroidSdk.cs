// Stand-in for the publisher's Android SDK: there is no Android device here, so initialising does nothing
// and no package update is ever in progress.
namespace SDK
{
	public class AndroidSdkGameObject
	{
		public static readonly AndroidSdkGameObject Instance = new AndroidSdkGameObject();

		public void Init()
		{
		}
	}

	public class AndroidPlugin
	{
		public static readonly AndroidPlugin Instance = new AndroidPlugin();

		public bool isUpdating()
		{
			return false;
		}
	}
}
