/*
 * Shows a player's promotion series on the profile: a five-game series for the league or a
 * three-game series for the division, chosen by PromoTotal. Set switches on the matching panel and
 * fills an optional hint with a localized line. For each game slot it shows a win, loss or
 * next-game marker from PromoHistory, and moves the optional glow onto the latest game when that
 * game was a win. Outside a promo series, both panels and the hint are hidden.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class PromoSeriesView : MonoBehaviour
{
	public TextMeshProUGUI HintLabel;
	public RectTransform PromoGlow;
	public GameObject PromoLegion;
	public GameObject PromoDivision;
	public GameObject[] WinsLegion;
	public GameObject[] LoosesLegion;
	public GameObject[] NextLegion;
	public GameObject[] WinsDivision;
	public GameObject[] LoosesDivision;
	public GameObject[] NextDivision;

	public void Set(PromoInfo promoDTO, JLeague league, int division)
	{
		// The glow starts hidden, so it shows only when the latest game in the history is a win.
		if (PromoGlow != null)
		{
			PromoGlow.gameObject.SetActive(false);
		}
		
		if (promoDTO.PromoGame)
		{
			PromoLegion.SetActive(promoDTO.PromoTotal == 5);
			PromoDivision.SetActive(promoDTO.PromoTotal == 3);

			if (HintLabel != null)
			{
				string result = string.Empty;
				
				if (promoDTO.PromoTotal == 3)
				{
					HintLabel.gameObject.SetActive(true);
					
					// справа от посла подпись Ты стоишь на грани вылета с ....а дивизиона
					result = LocalizationManager.GetTermTranslation("MainMenu/Profile/PromoDivision");
					// The hint shows the division number minus one; division 4 puts 3 into the
					// text.
					int div = division - 1;
					HintLabel.text = string.Format(result, div.ToString());
				}
				if (promoDTO.PromoTotal == 5)
				{
					// league + 1 concatenated into the key gives the next member's enum name,
					// which selects its genitive name; for leagues above Китобой the hint is
					// hidden instead.
					if (league <= JLeague.Китобой)
					{
						HintLabel.gameObject.SetActive(true);
						
						// справа от посла подпись Ты борешься за вылет В ..........УЮ ЛИГУ
						result = LocalizationManager.GetTermTranslation("MainMenu/Profile/PromoLeague");
						var nextLeague = league + 1;
						string leagueName = LocalizationManager.GetTermTranslation("Common/LeaguesGenitive/" + nextLeague);
						HintLabel.text = string.Format(result, leagueName);
					}
					else
					{
						HintLabel.gameObject.SetActive(false);
					}
				}
			}

			// WinsDivision and LoosesDivision need at least 3 entries and the Legion arrays at
			// least 5, while the Next arrays may be shorter and are bounds-checked. With 3 slots
			// and history [1, 0], slot 0 shows a win, slot 1 a loss and slot 2 the next marker;
			// the glow stays hidden because the last entry is a loss.
			for (var i = 0; i < promoDTO.PromoTotal; i++)
			{
				if (promoDTO.PromoTotal == 3)
				{
					WinsDivision[i].SetActive(false);
					LoosesDivision[i].SetActive(false);
					if (i < NextDivision.Length)
					{
						NextDivision[i].SetActive(false);
					}

					if (i < promoDTO.PromoHistory.Count)
					{
						// A history value of 0 is a loss; any other value counts as a win.
						if (promoDTO.PromoHistory[i] == 0)
						{
							LoosesDivision[i].SetActive(true);
						}
						else
						{
							WinsDivision[i].SetActive(true);
							if (i == promoDTO.PromoHistory.Count - 1 && PromoGlow != null)
							{
								PromoGlow.transform.position = WinsDivision[i].transform.position;
								PromoGlow.gameObject.SetActive(true);
							}
						}
					}
					else if (i < NextDivision.Length)
					{
						// Only the first unplayed slot gets the next marker; later slots stay
						// blank.
						NextDivision[i].SetActive(i == promoDTO.PromoHistory.Count);
					}
				}

				if (promoDTO.PromoTotal == 5)
				{
					WinsLegion[i].SetActive(false);
					LoosesLegion[i].SetActive(false);
					if (i < NextLegion.Length)
					{
						NextLegion[i].SetActive(false);
					}

					if (i < promoDTO.PromoHistory.Count)
					{
						if (promoDTO.PromoHistory[i] == 0)
						{
							LoosesLegion[i].SetActive(true);
						}
						else
						{
							WinsLegion[i].SetActive(true);
							if (i == promoDTO.PromoHistory.Count - 1 && PromoGlow != null)
							{
								PromoGlow.transform.position = WinsLegion[i].transform.position;
								PromoGlow.gameObject.SetActive(true);
							}
						}
					}
					else if (i < NextLegion.Length)
					{
						NextLegion[i].SetActive(i == promoDTO.PromoHistory.Count);
					}
				}
			}
		}
		else
		{
			// Видимости обоих промо-плашек false
			PromoLegion.SetActive(false);
			PromoDivision.SetActive(false);
			if (HintLabel != null)
			{
				HintLabel.gameObject.SetActive(false);
			}
		}
	}
}
