/*
 * Each frame shows the lost-life sprite while PlayerLives is below this icon's LivesValue,
 * otherwise the has-life sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesDisplay : MonoBehaviour
{
    public Sprite SpriteHasLife;
    public Sprite SpriteLostLife;
    public int LivesValue;
    public ValueInt PlayerLives;
    public Image ImageLives;

    private void Update()
    {
        if (PlayerLives.value < LivesValue)
        {
            ImageLives.sprite = SpriteLostLife;
        }
        else
        {
            ImageLives.sprite = SpriteHasLife;
        }
    }
}
