// Stand-in for the school platform's sign-in and progress service (NetworkManager): a local guest
// session, and progress reports written as log lines instead of being sent.
using UnityEngine;

public static class NetworkManager
{
	public static bool isLogin;
	public static bool isGuestLogin;

	/// <summary>
	/// Opens a guest session.
	/// </summary>
	public static void Login()
	{
		isLogin = true;
		isGuestLogin = true;
		Debug.Log("[NetworkManager] Login: guest session");
	}

	public static void StageClear(int grade, int stage, int level)
	{
		Debug.Log($"[NetworkManager] StageClear grade {grade} stage {stage} level {level}");
	}
}
