/*
 * Animates one status message. After MoveUp, Update moves it upward at Speed until it reaches
 * _destinationPosY. It stays fully visible for about three seconds, counted from its first Update,
 * and then fades its text alpha over AlphaTime. At the end of the fade it removes itself from its
 * StatusBar list and destroys its game object. StatusBar must be assigned before MoveUp is called
 * a second time, since that call reads DeltaPosY.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatusBarMessage : MonoBehaviour
{

	public TextMeshProUGUI TextMesh;
    public RectTransform ThisTransform;
    public StatusBar StatusBar;
    private string _text;

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
            // The setter copies the text straight into the TextMeshPro label.
            TextMesh.text = _text;
        }
    }

    private bool _moveOn = false;
    private bool _alphaOff = false;

    private float _destinationPosY; // конечная позиция сообщения

    private Vector2 nextPos; // временная переменная

    public float Speed = 50;

    /// <summary>
    /// переменные для исчезания
    /// </summary>
    public float AlphaTime = .5f;// время затухания сообщения (сек)
    private float _alphaTimer = -1; // таймер для затухания
    private float _alphaOffTime = 3; // Время отображения сообщения и после чего сообщение наченает исчезать(сек)

    private bool _firstMoveUp = true; // первый ли вызов метода MoveUp? 

    /// <summary>
    /// сдвиг по оси У вверх
    /// </summary>
    public void MoveUp(int id = 12)
    {
        // The first call targets y 0; each later call raises the target by one step. With
        // DeltaPosY 21, successive calls give 0, 21, 42.
        _moveOn = true;

        if (_firstMoveUp)
        {
            _destinationPosY = 0;
        }
        else
        {
            _destinationPosY = _destinationPosY + StatusBar.DeltaPosY;
        }

        _firstMoveUp = false;
    }

    void Update()
    {
        if (_moveOn)
        {
            Move();
        }

        if (_alphaOff)
        {
            AlphaOff();
        }
        else
        {
            // The display countdown runs regardless of movement; when it expires, the fade timer
            // starts at AlphaTime.
            if (_alphaOffTime > 0)
            {
                _alphaOffTime -= Time.deltaTime;
            }
            else
            {
                _alphaOff = true;
                _alphaTimer = AlphaTime;
            }
        }
    }

    private void Move()
    {
        
        // The message moves in fixed frame steps and stops on the first frame at or above the
        // target, so it can pass the target by up to one step.
        if (ThisTransform.localPosition.y < _destinationPosY)
        {
            ThisTransform.Translate(0, Speed * Time.deltaTime, 0);
        }
        else
        {
            _moveOn = false;
        }
    }

    private void AlphaOff()
    {
        if (_alphaTimer > 0)
        {
            // Alpha is the remaining fraction of the fade. With AlphaTime 0.5, a timer of 0.25
            // gives alpha 0.5.
            TextMesh.color = new Color(TextMesh.color.r, TextMesh.color.g, TextMesh.color.b, _alphaTimer / AlphaTime);
            _alphaTimer -= Time.deltaTime;
        }
        else
        {
            DestroyHimself();
        }
    }

    private void DestroyHimself()
    {
        // Leaves the owner's list first so StatusBar never positions new messages from a destroyed
        // one.
        StatusBar.Messages.Remove(this);
        Destroy(this.gameObject);
    }
}
