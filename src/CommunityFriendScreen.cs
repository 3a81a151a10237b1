/*
 * Tab handlers: each one plays the button sound, then asks MainScreen to switch to the community
 * friend screen or the invite screen.
 */
using UnityEngine;

public class CommunityFriendScreen : MenuScreen
{
    public void friendButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToCommunityFriend();
    }

    public void inviteButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToCommunityInvite();
    }	
}
