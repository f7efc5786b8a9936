/*
 * Scrolls a RawImage's texture each frame by shifting its UV rectangle in the chosen direction at
 * Speed UV units per second.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class bl_ImageClamp : MonoBehaviour
{
    public Direction m_Direction = Direction.Right;
    [Range(0.001f, 1)]
    public float Speed;

    private RawImage m_Image;

    [System.Serializable]
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    private void Awake()
    {
        m_Image = GetComponent<RawImage>();
    }

    void Update()
    {
        Rect m = m_Image.uvRect;
        // Shifting the UV window one way makes the picture appear to move the other way, so each
        // sign is the reverse of the direction name. At Speed 0.5, the picture moves half its
        // width each second.
        if (m_Direction == Direction.Right)
        {
            m.x -= Time.deltaTime * Speed;
        }
        else if (m_Direction == Direction.Left)
        {
            m.x += Time.deltaTime * Speed;
        }
        else if (m_Direction == Direction.Up)
        {
            m.y -= Time.deltaTime * Speed;
        }
        else
        {
            m.y += Time.deltaTime * Speed;
        }
        m_Image.uvRect = m;
    }
}
