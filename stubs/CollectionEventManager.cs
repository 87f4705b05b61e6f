// Stand-in for the plugin's event hub: the game-services sign-in events, raised by the
// PluginScript stand-in's sign-in and sign-out.
public static class CollectionEventManager
{
	public static event System.Action eventGameServices_onSignInSucceeded;
	public static event System.Action eventGameServices_onSignInFailed;
	public static event System.Action eventGameServices_onSignInCanceled;

	public static void SignInSucceeded() { if (eventGameServices_onSignInSucceeded != null) eventGameServices_onSignInSucceeded(); }
	public static void SignInCanceled() { if (eventGameServices_onSignInCanceled != null) eventGameServices_onSignInCanceled(); }
}
