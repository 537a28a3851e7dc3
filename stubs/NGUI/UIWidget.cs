// Stand-in for NGUI's UIWidget: the base of every NGUI element. NGUI draws it; here its size and
// colour are only kept.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
}
