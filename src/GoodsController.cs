using UnityEngine;

public class GoodsController : MonoBehaviour
{
	const string gemsSave = Definitions.m_CharacterSavePath + "&tag=gems";
	const string spentSave = Definitions.m_CharacterSavePath + "&tag=spent";

	int gems;

	public int Gems
	{
		get { return gems; }
	}

	// The gem label is read as a number from the first Start on, so it is set here.
	void Awake()
	{
		gems = ES2.Exists(gemsSave) ? ES2.Load<int>(gemsSave) : 0;
		UpdateGems();
	}

	void UpdateGems()
	{
		ES2.Save(gems, gemsSave);
		GameController.instance.hud.uiGems.inGameGemCount.text = gems.ToString();
	}

	public void AddGem(int amount)
	{
		gems += amount;
		UpdateGems();
	}

	public void RemoveGems(int amount)
	{
		gems -= amount;
		UpdateGems();
	}

	// Counts what the player set out to spend.
	public void Spent(int amount)
	{
		ES2.Save((ES2.Exists(spentSave) ? ES2.Load<int>(spentSave) : 0) + amount, spentSave);
	}

	public bool Purchased()
	{
		return ES2.Exists(Definitions.m_CharacterSavePath + "&tag=purchased");
	}

	public void HasPurchased()
	{
		ES2.Save(true, "p.es");
	}

	// Gems that can't be accounted for are taken away, and the save is marked for GameController.Hacker.
	public void ManWTF()
	{
		gems = 0;
		UpdateGems();
		ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=hacker");
	}
}
