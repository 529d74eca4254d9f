/*
 * License queries and actions: listing, registering and removing licenses, checking the license
 * type and switching the active view.
 */
using System;
using System.Collections.Generic;

namespace ManagedInterfaces
{
	public interface ILicenseManager
	{
		string CurrentLicenseKey { get; }

		TormeraViewType getActiveTormeraView();
		TormeraViewType getPreferredTormeraView();

		void openEditLicenseDlg(LicenseEditDialogParams dialogParams);

		void removeLicense(Int32 serialNumberIndex);

		List<LicenseData> getLicensesDisplayList();
		List<LicenseDetailedInfo> getLicensesDetailedListSorted();

		void RegisterLicense(string license, EnumActionAfterLicenseOk managedAction, string productName);

		bool IsLicenseContainingAbo();

		/// <summary>
		/// Takes the new view as Int32, while the view getters above return TormeraViewType.
		/// </summary>
		void ChangeViewFromBuyNowDialog(Int32 newView, bool allowRestartApp);

		/// <summary>
		/// Each tuple pairs a product with its registration type.
		/// </summary>
		List<Tuple<TormeraProductId, TormeraRegistrationType>> getLicensedProducts();

		bool IsDemoLicense();
		bool IsStandard();
		bool IsGenericPremiumLicense();
	}
}
