/*
 * Keeps two settings toggles in step with the session. On enable they mirror whether a login token
 * exists and whether GPGRepository reports a sign-in, and toggling them starts login, logout,
 * sign-in or sign-out.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

public class SettingViewController : MonoBehaviour
{
	public GameObject loginWindow;
	public Toggle aceLoginButton;
	public Toggle googlePlayButton;
	GPGRepository gpgRepository = new GPGRepository();

	private void OnEnable ()
	{
		aceLoginButton.isOn = GameSessionManager.shared ().hasToken ();

		googlePlayButton.isOn = gpgRepository.isLoggedIn();
	}

	public void onAceLoginButtonToggled ()
	{
		if (aceLoginButton.isOn)
		{
			// Switching the toggle back off means it turns on only when a later OnEnable finds a
			// token; the login window replaces this panel.
			aceLoginButton.isOn = false;
			loginWindow.SetActive (true);
			gameObject.SetActive (false);
		}
		else
		{
			if (string.IsNullOrEmpty(GameSessionManager.shared().masterToken))
			{
				return;
			}
			LogoutApiClient logout = new LogoutApiClient ();
			logout.Logout (GameSessionManager.shared ().masterToken);
		}
	}

	public void onGooglePlayButtonToggled()
	{
		if (googlePlayButton.isOn)
		{
			gpgRepository.signIn(false, () =>
			{
				googlePlayButton.isOn = true;
			}, () =>
			{
				googlePlayButton.isOn = false;
			});
		}
		else
		{
			gpgRepository.signOut(() =>
			{
				googlePlayButton.isOn = false;
			}, () =>
			{
				googlePlayButton.isOn = true;
			});
		}
	}
}
