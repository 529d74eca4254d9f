namespace ManagedInterfaces
{
	/// <summary>
	/// Types of the license and feature contracts; the host fills and reads them.
	/// </summary>
	public enum EnumTormeraFeatures
	{
	}

	public enum TormeraViewType
	{
	}

	public enum EnumActionAfterLicenseOk
	{
	}

	public enum TormeraProductId
	{
	}

	public enum TormeraRegistrationType
	{
	}

	public class LicenseEditDialogParams
	{
	}

	public class LicenseData
	{
	}

	public class LicenseDetailedInfo
	{
	}
}
