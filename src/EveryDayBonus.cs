/*
 * Shows a day-based bonus window and asks the server to credit gold for that day. Start writes the
 * four awards 5, 13, 26 and 52 into the blocks. Show then highlights the block for the given day
 * count and sends a GameSparks "addAward" event, whose reply carries the new gold balance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class EveryDayBonus : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private WindowPage win;

	[UnityEngine.SerializeField]
	private GameObject[] blocks;

	private int[] awards = new int[4];

	private void Start()
	{
		awards[0] = 5;
		awards[1] = 13;
		awards[2] = 26;
		awards[3] = 52;
		for (int i = 0; i < 4; i++)
		{
			blocks[i].transform.Find("Text").GetComponent<Text>().text = awards[i].ToString();
		}
	}

	public void Show(int days)
	{
		// A zero or negative day count shows nothing and requests no award.
		if (days <= 0)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			// Days 1 to 4 map to blocks 0 to 3, so days = 3 highlights block 2 and requests 26
			// gold.
			if (days - 1 == i)
			{
				win.EnableWin();
				blocks[i].GetComponent<Image>().color = new Color(0.412f, 0.694f, 0.976f, 1f);
				new LogEventRequest().SetEventKey("addAward").SetEventAttribute("type_award", 1).SetEventAttribute("award", awards[i]).SetEventAttribute("action", "everydaybonus").Send(delegate(GameSparks.Api.Responses.LogEventResponse response)
				{
					if (!response.HasErrors)
					{
						GSData scriptData = response.ScriptData;
						int? balance = scriptData.GetInt("balance");
						// The server's balance is written as the local gold amount. An error reply
						// tells the player that no award was given.
						MoneyTransaction.SetMoney(balance.Value, MoneyTransaction.Type.Gold);
					}
					else
					{
						GameToast.showToast(Lang.mess["none_internet_dont_award"]);
					}
				});
			}
		}
		// Beyond day 4 the last block repeats, so days = 7 requests 52 gold.
		if (days - 1 > 3)
		{
			win.EnableWin();
			blocks[3].GetComponent<Image>().color = new Color(0.412f, 0.694f, 0.976f, 1f);
			new LogEventRequest().SetEventKey("addAward").SetEventAttribute("type_award", 1).SetEventAttribute("award", awards[3]).SetEventAttribute("action", "everydaybonus").Send(delegate(GameSparks.Api.Responses.LogEventResponse response)
			{
				if (!response.HasErrors)
				{
					GSData scriptData = response.ScriptData;
					int? balance = scriptData.GetInt("balance");
					MoneyTransaction.SetMoney(balance.Value, MoneyTransaction.Type.Gold);
				}
				else
				{
					GameToast.showToast(Lang.mess["none_internet_dont_award"]);
				}
			});
		}
	}
}
