using System;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Invites;

[System.Serializable]
public class Overtake_AppInvite {

    public bool IsAlreadyInvited;

    public void Init ()
    {
    }

    public void Invite(Action<Task<SendInviteResult>> sendResultTask)
    {
        var invite = new Invite
        {
            TitleText = "Overtake : Car Traffic Racing",
            MessageText = "Please try out Overtake, a very realistic 3d racing game!",
            CallToActionText = "Download it for FREE",
            DeepLinkUrl = new Uri("https://invite.example/overtake"),
            CustomImageUrl = new Uri("http://overtake.example/images/background.jpg"),
        };
        FirebaseInvites.SendInviteAsync(invite).ContinueWith (sendResultTask);
    }
}
