/*
 * Wraps Google Play Games sign-in, leaderboard and achievement screens, achievement unlocks and
 * score posting, caching whether the local user is signed in. Activate must run first; it starts a
 * sign-in with no callback. The UI methods sign in on demand, while unlock and post return without
 * calling back if the user is not signed in.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System;

[System.Serializable]
public class Overtake_GPGServices 
{
	private bool isAuthenticated;

	public bool IsLogin()
	{
		return isAuthenticated;
	}

	public void Activate()
	{
		var config = new PlayGamesClientConfiguration.Builder()
			.Build();

		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		Authenticate(null);
	}

	public void Authenticate(Action onSuccess)
	{
		if(isAuthenticated)
		{
			if(onSuccess!=null)
				onSuccess();
			return;
		}

		// The result is stored on both success and failure, but onSuccess runs only on success.
		Social.localUser.Authenticate((bool succcess) => {
			isAuthenticated =  succcess;
			if(isAuthenticated && onSuccess!=null)
			{
				onSuccess();
			}
		});
	}

	public void SignOut()
	{
		if(!isAuthenticated)
			return;
		PlayGamesPlatform.Instance.SignOut();
		isAuthenticated = false;
	}

	public void ShowLeaderboards()
	{
		Authenticate(()=> {
			Social.ShowLeaderboardUI();
		});
	}

	public void ShowAchievements()
	{
		Authenticate(()=>{
			Social.ShowAchievementsUI();
		});
	}

	public void UnlockAchievement(string GPGSId,Action<bool> callBack)
	{
		if(!isAuthenticated)
			return;
		// Progress 100.0 reports the achievement as fully complete.
		Social.ReportProgress(GPGSId, 100.0, callBack);
	}

	public void PostScore(string LeaderboardId, long score,Action<bool> callBack)
	{
		if(!isAuthenticated)
			return;
		Social.ReportScore (score, LeaderboardId, callBack);	
	}
}
