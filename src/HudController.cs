using UnityEngine;

public class HudController : MonoBehaviour
{
	public UI_Gems uiGems;
	public UI_Message message;
	public UI_YesNoPrompt yesNoPrompt;
	public UI_Inventory inventory;
	public UI_Menu menu;
	public UI_CharInfo charInfo;
	public UI_CharacterCreate characterCreate;
	public UI_SalePromo salePromo;
	public UI_PlayerList playerList;
	public UI_PlayerIndicator playerIndicator;
	public UI_FriendRequest friendRequest;
	public UI_Status status;
	public UI_DeathCountDown deathCountDown;
	public UI_IAP uiIap;
	public UI_GiftSpinner giftSpinner;

	public GameObject gameHud;
	public GameObject loading;
	public GameObject freeSpinButton;
	public GameObject disconnectButton;

	public void ShowQuit()
	{
		GameController.instance.sound.PlayClick();
		yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Quit?"), GameController.instance.Quit, GameController.instance.lang.Translate("Yes"), null, GameController.instance.lang.Translate("No"));
	}

	public void StartGame()
	{
		menu.gameObject.SetActive(false);
		gameHud.SetActive(true);
		giftSpinner.CheckForFreeSpin();
	}

	public void ShowDisconnectButton(bool show)
	{
		disconnectButton.SetActive(show);
	}
}
