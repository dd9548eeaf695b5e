/*
 * Shows a player's ordered and taken trick counts in a panel that the Animator's "open" bool opens
 * and closes, and colours the taken count by how it compares with the order. SetTrick treats
 * negative order values as modes: -2 closes the panel, and -1 opens it with "..." placeholders.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerTrick : MonoBehaviour
{
	public TextMeshProUGUI OrderedLabel;
	public TextMeshProUGUI OrderedValue;
	public GameObject OrderedBackground;

	public TextMeshProUGUI TakenLabel;
	public TextMeshProUGUI TakenValue;
	public Image TakenBackground;
	
	public Sprite GreenBackground;
	public Sprite YellowBackground;
	public Sprite RedBackground;

	/// <summary>
	/// Components are written on a 0 to 255 scale and divided by 255 to get Unity's 0 to 1 range.
	/// </summary>
	public Color GreenValueColor = new Color(144, 255, 164, 255) / 255.0f;
	public Color YellowValueColor = new Color(255, 210, 54, 255) / 255.0f;
	public Color RedValueColor = new Color(255, 104, 104, 255) / 255.0f;

	public Color GreenLabelColor = new Color(144, 255, 164, 255) / 255.0f;
	public Color YellowLabelColor = new Color(255, 210, 54, 255) / 255.0f;
	public Color RedLabelColor = new Color(255, 104, 104, 255) / 255.0f;

	/// <summary>
	/// Fetched in Start, so SetTrick and Hide rely on Start having run.
	/// </summary>
	protected Animator _animator;

	private void Start () {
		_animator = GetComponent<Animator>();
	}

	public void SetTrick (int ordered, int taken)
	{
		if (ordered == -2) {
			_animator.SetBool("open", false);
		}
		else if (ordered == -1) {
			_animator.SetBool("open", true);

			// The labels are optional and null-checked; the values and backgrounds are always
			// used.
			if (OrderedLabel != null) {
				OrderedLabel.gameObject.SetActive(true);
			}
			OrderedValue.gameObject.SetActive(true);
			OrderedBackground.SetActive(true);

			OrderedValue.text = "...";

			if (TakenLabel != null) {
				TakenLabel.gameObject.SetActive(true);
				TakenLabel.color = GreenLabelColor;
			}
			TakenValue.gameObject.SetActive(true);
			TakenBackground.gameObject.SetActive(true);
			TakenBackground.sprite = GreenBackground;
			TakenValue.color = GreenValueColor;

			TakenValue.text = "...";

		}
		else {
			_animator.SetBool("open", true);

			if (OrderedLabel != null) {
				OrderedLabel.gameObject.SetActive(true);
			}
			OrderedValue.gameObject.SetActive(true);
			OrderedBackground.SetActive(true);

			// A zero count is shown as "-".
			OrderedValue.text = ordered == 0 ? "-" : ordered.ToString();

			if (TakenLabel != null) {
				TakenLabel.gameObject.SetActive(true);
			}
			TakenValue.gameObject.SetActive(true);
			TakenBackground.gameObject.SetActive(true);
			TakenValue.text = taken == 0 ? "-" : taken.ToString();

			// Green when taken equals ordered, yellow while fewer were taken, red once more were
			// taken. Example: ordered 3 and taken 1 show "3" and "1" in yellow; ordered 0 and
			// taken 2 show "-" and "2" in red.
			if (ordered == taken) {
				TakenBackground.sprite = GreenBackground;				
				TakenValue.color = GreenValueColor;
				if (TakenLabel != null) {
					TakenLabel.color = GreenLabelColor;
				}
			}
			else if (ordered > taken) {
				TakenBackground.sprite = YellowBackground;	
				TakenValue.color = YellowValueColor;
				if (TakenLabel != null) {
					TakenLabel.color = YellowLabelColor;
				}
			}
			else {
				TakenBackground.sprite = RedBackground;	
				TakenValue.color = RedValueColor;
				if (TakenLabel != null) {
					TakenLabel.color = RedLabelColor;
				}
			}
		}
	}
	

	public void SetDefaultState () {
		Hide();
	}

	public void Hide () {
		_animator.SetBool("open", false);
	}
}
