namespace ManagedInterfaces
{
	public enum LoginErrorMessageType
	{
		None,
		InvalidPassword,
		WrongUserOrPassword,
		SessionCreationError
	}


	/// <summary>
	/// Login service shared across modules; it also serves as the provider of the current account.
	/// </summary>
	public interface ITormeraLogin
		: ITormeraLoginAccountProvider
	{
		/// <summary>
		/// Raised with the new account and a flag whenever the signed-in account changes.
		/// </summary>
		event System.Action<ITormeraLoginAccount, bool> TormeraAccountChanged;

		void openLogInDialog();
		void openSignUpFacebookDialog();
		/// <summary>
		/// The error message type comes back through an out parameter, so it reports why a login
		/// failed.
		/// </summary>
		bool logIn(string username, string password, out LoginErrorMessageType errorMessageType);
		/// <summary>
		/// Notify the modules that the first Login for this user has been made
		/// </summary>
		void firstLogin();
		bool tryLoginWithFacebook(string title, System.Windows.Window parentWindow);
		/// <summary>
		/// Disconnect from Facebook
		/// </summary>
		/// <returns>If the login with the facebook_user is sucessful or not</returns>
		bool disconnectFb();
		/// <summary>
		/// Log out from Tormera One Service, don't close apps.
		/// Open LogIn dialog.
		/// </summary>
		void signOut(System.IntPtr parentHwnd);
		/// <summary>
		/// Check the format of username (not exist in directory)
		/// </summary>
		/// <returns></returns>
		bool isValidUsername(string username);
		/// <summary>
		/// Both values come back through out parameters, so callers always receive the stored last
		/// login and password.
		/// </summary>
		void getLastLoginAndPassword(out string username, out string password);
	}

	public interface ITormeraLoginAccountProvider
	{
		ITormeraLoginAccount getCurrentAccount();
	}

	/// <summary>
	/// Read-only view of the signed-in account, carrying what requests to the account service need.
	/// </summary>
	public interface ITormeraLoginAccount
	{
		string Username { get; }

		string AuthenticationHeader { get; }

		string BaseUrl { get; }

		string EditAccountUrl { get; }

		string Password { get; }

		/// <summary>
		/// Modules may check this before relying on the username or password.
		/// </summary>
		bool IsAnonymous { get; }
	}
}
