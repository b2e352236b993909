/*
 * Shows a number from 0 to 999 as three digit sprites.
 */
using UnityEngine;

namespace Zensator.DinoTower
{
	public class DtHud_DefenderUpgrade : MonoBehaviour
	{
		public SpriteRenderer _oneDigit;
		public SpriteRenderer _tenDigit;
		public SpriteRenderer _hundDigit;

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void SetNumber(int number)
		{
			// Out-of-range values are clamped, so -5 shows 000 and 1234 shows 999.
			number = Mathf.Clamp(number, 0, 999);

			// Indexing by digit requires the loaded sprites at positions 0–9 to be the digits in
			// order.
			Sprite[] numbers = Resources.LoadAll<Sprite>("UI/Atlas/Sprites/dummy/font_number_sprite");

			// E.g. 472 gives one = 2, ten = 7 and hund = 4. Leading zeros are shown, so 7 displays
			// as 007.
			int one = number % 10;
			int ten = number / 10 % 10;
			int hund = number / 100 % 10;

			_oneDigit.sprite = numbers[one];
			_tenDigit.sprite = numbers[ten];
			_hundDigit.sprite = numbers[hund];
		}
	}
}
