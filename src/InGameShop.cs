/*
 * Turns purchase requests raised through shared defines flags into store purchases. Once the
 * billing callback has stored the bought product id in player prefs, it applies the matching
 * reward: unlocking every car, saving a checkpoint or turning off ads. A request first sets a
 * checkBuy flag, so Update grants a reward only for a product this component asked for. The
 * callback and Update meet only through the stored id.
 */
using UnityEngine;

public class InGameShop : MonoBehaviour
{
	private string[] productIdentifiers;
	
	void Start()
	{
		productIdentifiers = new string[]{"StreetTempleRun_Cars", "StreetTempleRun_CheckPoint", "StreetTempleRun_NoAds"};
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
	}
	
	void OnDestroy()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
	}
	
	void purchaseSucceeded(GooglePurchase purchase)
	{
		PlayerPrefs.SetString ("produsBought", purchase.productId);
	}
	
	/// <summary>
	/// The index must be 0, 1 or 2 to match productIdentifiers. The pending flag is raised before
	/// the purchase call, so the reward check is armed before the callback can store the id.
	/// </summary>
	void findProductAndBuy(int index)
	{
		if (index == 0)
			defines.checkBuyAllCars = true;
		if (index == 1)
			defines.checkBuyCheckPoint = true;
		if (index == 2)
			defines.checkBuyNoAds = true;
		GoogleIAB.purchaseProduct(productIdentifiers[index]);
	}
	
	void Update()
	{
		if (defines.buyAllCars)
		{
			findProductAndBuy(0);
			defines.buyAllCars = false;
		}
		
		if (defines.buyCheckPoint)
		{
			findProductAndBuy(1);
			defines.buyCheckPoint = false;
		}

		if (defines.checkBuyAllCars && PlayerPrefs.GetString ("produsBought") == "StreetTempleRun_Cars")
		{
			defines.playPurchaseSound = true;
			PlayerPrefs.SetInt("Player_Big_Foot", 1);
			PlayerPrefs.SetInt("Player_Bus", 1);
			PlayerPrefs.SetInt("Player_Ferrari", 1);
			PlayerPrefs.SetInt("Player_Hummer", 1);
			PlayerPrefs.SetInt("Player_Kamaz", 1);
			PlayerPrefs.SetInt("Player_Mustang", 1);
			PlayerPrefs.SetInt("Player_Tank", 1);
			defines.checkBuyAllCars = false;
		}
		
		if (defines.checkBuyCheckPoint && PlayerPrefs.GetString ("produsBought") == "StreetTempleRun_CheckPoint")
		{
			defines.playPurchaseSound = true;
			defines.checkBuyCheckPoint = false;
			// Resetting the stored id keeps the same purchase from matching again on a later
			// frame.
			PlayerPrefs.SetString ("produsBought", "---");
			string str = string.Empty;
			str = PlayerPrefs.GetString ("checkPoints", string.Empty);
			// Checkpoints are kept as a #-separated list of distances divided by 1000, so a
			// distance of 2500 is appended as 2.5#.
			string strNew = str + string.Empty + (defines.createCheckPointAtDistance / 1000.0f) + "#";
			PlayerPrefs.SetString ("checkPoints", strNew);
			defines.createCheckPointAtDistance = 0.0f;
		}
		
		if (defines.buyNoAds)
		{
			defines.buyNoAds = false;
			findProductAndBuy(2);
		}
		
		if (defines.checkBuyNoAds && PlayerPrefs.GetString ("produsBought") == "StreetTempleRun_NoAds")
		{
			PlayerPrefs.SetInt("NoAds", 1);
			defines.playPurchaseSound = true;
			
			defines.checkBuyNoAds = false;
			PlayerPrefs.SetString ("produsBought", "---");
		}
	}
}
