/*
 * Shows an integer score on six Image slots as a number with one decimal digit, reading num as
 * hundredths and dropping the last digit. Set picks a layout by sign and magnitude and turns slots
 * on or off. It places each slot at a fixed local position and gives it a digit, separator or
 * minus sprite from Sprites. At the end, each active slot is resized to its new sprite. num0 holds
 * the minus sign and is used only for negative values, and the separator slot sits lower than the
 * digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatView : MonoBehaviour
{
    /// <summary>
    /// Sprites are looked up by key and imageIndex; digit keys are "p_" followed by one digit.
    /// </summary>
    public SpriteArraysDictionary Sprites;

    /// <summary>
    /// Slots run left to right; a layout uses num1 to num3, num1 to num4 or num1 to num5, plus num0
    /// for a minus sign.
    /// </summary>
    public Image num0;
    public Image num1;
    public Image num2;
    public Image num3;
    public Image num4;
    public Image num5;

    /// <summary>
    /// imageIndex is passed unchanged to every sprite lookup. Values of 100000 or more keep only
    /// their five lowest digits, because the leading digit is taken with % 100000.
    /// </summary>
    public void Set(int num, int imageIndex)
    {
        if (num >= 0)
        {
            // Below 100 the whole part is 0 and uses the fixed "p_0" sprite. Example: 57 shows 0,
            // separator, 5, and the 7 is dropped.
            if (num <= 99)
            {
                num0.gameObject.SetActive(false);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(false);
                num5.gameObject.SetActive(false);

                num1.transform.localPosition = new Vector2(-17.15f, 0);
                num2.transform.localPosition = new Vector2(-6.16f, -7);
                num3.transform.localPosition = new Vector2(4.72f, 0);

                num1.sprite = Sprites.GetSprite("p_0", imageIndex);
                num2.sprite = Sprites.GetSprite("p_zpt", imageIndex);
                
                // Tenths digit: 57 % 100 / 10 = 5.
                var decimals = num % 100 / 10;
                num3.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else if (num <= 999)
            {
                // 100 to 999 has one whole digit and the same positions as below 100. Example: 375
                // gives 375 % 1000 / 100 = 3 and 375 % 100 / 10 = 7, shown as 3, separator, 7.
                num0.gameObject.SetActive(false);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(false);
                num5.gameObject.SetActive(false);

                num1.transform.localPosition = new Vector2(-17.15f, 0);
                num2.transform.localPosition = new Vector2(-6.16f, -7);
                num3.transform.localPosition = new Vector2(4.72f, 0);

                var units = num % 1000 / 100;
                num1.sprite = Sprites.GetSprite("p_" + units, imageIndex);

                num2.sprite = Sprites.GetSprite("p_zpt", imageIndex);


                var decimals = num % 100 / 10;
                num3.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else if (num <= 9999)
            {
                // 1000 to 9999 has two whole digits, so a fourth slot is used, the positions
                // spread wider and the separator moves to num3. Example: 1234 shows 1, 2,
                // separator, 3.
                num0.gameObject.SetActive(false);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(true);
                num5.gameObject.SetActive(false);

                num1.transform.localPosition = new Vector2(-22.1f, 0);
                num2.transform.localPosition = new Vector2(-4.85f, 0);
                num3.transform.localPosition = new Vector2(3.3f, -7.5f);
                num4.transform.localPosition = new Vector2(13.88f, 0);

                var tens = num % 10000 / 1000;
                num1.sprite = Sprites.GetSprite("p_" + tens, imageIndex);

                var units = num % 1000 / 100;
                num2.sprite = Sprites.GetSprite("p_" + units, imageIndex);

                num3.sprite = Sprites.GetSprite("p_zpt", imageIndex);

                var decimals = num % 100 / 10;
                num4.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else
            {
                // 10000 and up has three whole digits in num1 to num3, the separator in num4 and
                // tenths in num5. Example: 12345 shows 1, 2, 3, separator, 4.
                num0.gameObject.SetActive(false);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(true);
                num5.gameObject.SetActive(true);


                num1.transform.localPosition = new Vector2(-28.33f, 0);
                num2.transform.localPosition = new Vector2(-15.5f, 0);
                num3.transform.localPosition = new Vector2(1.78f, 0);
                num4.transform.localPosition = new Vector2(9.93f, -7.5f);
                num5.transform.localPosition = new Vector2(21.25f, 0);

                // Example: 123456 % 100000 / 10000 = 2, so the leading 1 is not shown and the
                // number reads 2, 3, 4, separator, 5.
                var hundreds = num % 100000 / 10000;
                num1.sprite = Sprites.GetSprite("p_" + (hundreds), imageIndex);

                var tens = num % 10000 / 1000;
                num2.sprite = Sprites.GetSprite("p_" + (tens), imageIndex);


                var units = num % 1000 / 100;
                num3.sprite = Sprites.GetSprite("p_" + (units), imageIndex);

                num4.sprite = Sprites.GetSprite("p_zpt", imageIndex);

                var decimals = num % 100 / 10;
                num5.sprite = Sprites.GetSprite("p_" + (decimals), imageIndex);
            }
        }
        else
        {
            // Negative values use the same digit logic on the magnitude. num0 shows the minus
            // sprite at the far left, and the digit slots are moved right to make room.
            num *= -1;
            if (num <= 99)
            {
                // Example: -57 becomes 57 and shows minus, 0, separator, 5.
                num0.gameObject.SetActive(true);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(false);
                num5.gameObject.SetActive(false);

                num0.transform.localPosition = new Vector2(-25.55f, 0);
                num1.transform.localPosition = new Vector2(-10.65f, 0);
                num2.transform.localPosition = new Vector2(0.46f, -7);
                num3.transform.localPosition = new Vector2(11.22f, 0);


                num0.sprite = Sprites.GetSprite("minus", imageIndex);

                num1.sprite = Sprites.GetSprite("p_0", imageIndex);
                num2.sprite = Sprites.GetSprite("p_zpt", imageIndex);

                var decimals = num % 100 / 10;
                num3.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else if (num <= 999)
            {
                // Example: -375 shows minus, 3, separator, 7.
                num0.gameObject.SetActive(true);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(false);
                num5.gameObject.SetActive(false);

                num0.transform.localPosition = new Vector2(-25.55f, 0);
                num1.transform.localPosition = new Vector2(-10.65f, 0);
                num2.transform.localPosition = new Vector2(0.46f, -7);
                num3.transform.localPosition = new Vector2(11.22f, 0);


                num0.sprite = Sprites.GetSprite("minus", imageIndex);

                var units = num % 1000 / 100;
                num1.sprite = Sprites.GetSprite("p_" + units, imageIndex);

                num2.sprite = Sprites.GetSprite("p_zpt", imageIndex);


                var decimals = num % 100 / 10;
                num3.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else if (num <= 9999)
            {
                // Example: -1234 shows minus, 1, 2, separator, 3.
                num0.gameObject.SetActive(true);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(true);
                num5.gameObject.SetActive(false);

                num0.transform.localPosition = new Vector2(-30.6f, 0);
                num1.transform.localPosition = new Vector2(-15.6f, 0);
                num2.transform.localPosition = new Vector2(-1.65f, 0);
                num3.transform.localPosition = new Vector2(9.8f, -7.5f);
                num4.transform.localPosition = new Vector2(20.38f, 0);

                num0.sprite = Sprites.GetSprite("minus", imageIndex);

                var tens = num % 10000 / 1000;
                num1.sprite = Sprites.GetSprite("p_" + tens, imageIndex);

                var units = num % 1000 / 100;
                num2.sprite = Sprites.GetSprite("p_" + units, imageIndex);

                num3.sprite = Sprites.GetSprite("p_zpt", imageIndex);


                var decimals = num % 100 / 10;
                num4.sprite = Sprites.GetSprite("p_" + decimals, imageIndex);
            }
            else
            {
                // Example: -12345 shows minus, 1, 2, 3, separator, 4.
                num0.gameObject.SetActive(true);
                num1.gameObject.SetActive(true);
                num2.gameObject.SetActive(true);
                num3.gameObject.SetActive(true);
                num4.gameObject.SetActive(true);
                num5.gameObject.SetActive(true);

                num0.transform.localPosition = new Vector2(-36.83f, 0);
                num1.transform.localPosition = new Vector2(-21.83f, 0);
                num2.transform.localPosition = new Vector2(-9f, 0);
                num3.transform.localPosition = new Vector2(8.28f, 0);
                num4.transform.localPosition = new Vector2(16.43f, -7.5f);
                num5.transform.localPosition = new Vector2(27.75f, 0);

                num0.sprite = Sprites.GetSprite("minus", imageIndex);


                var hundreds = num % 100000 / 10000;
                num1.sprite = Sprites.GetSprite("p_" + (hundreds), imageIndex);


                var tens = num % 10000 / 1000;
                num2.sprite = Sprites.GetSprite("p_" + (tens), imageIndex);


                var units = num % 1000 / 100;
                num3.sprite = Sprites.GetSprite("p_" + (units), imageIndex);

                num4.sprite = Sprites.GetSprite("p_zpt", imageIndex);

                var decimals = num % 100 / 10;
                num5.sprite = Sprites.GetSprite("p_" + (decimals), imageIndex);
            }
        }

        // Only active slots are resized, each to the native size of the sprite just assigned;
        // inactive slots keep their earlier sprite and size.
        if (num0.gameObject.activeSelf)
        {
            num0.SetNativeSize();
        }

        if (num1.gameObject.activeSelf)
        {
            num1.SetNativeSize();
        }

        if (num2.gameObject.activeSelf)
        {
            num2.SetNativeSize();
        }

        if (num3.gameObject.activeSelf)
        {
            num3.SetNativeSize();
        }

        if (num4.gameObject.activeSelf)
        {
            num4.SetNativeSize();
        }

        if (num5.gameObject.activeSelf)
        {
            num5.SetNativeSize();
        }
    }
}
