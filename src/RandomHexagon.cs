/*
 * Scatters every child to a random local position inside the current level's xBound and yBound
 * ranges, with a random rotation about Z.
 */
using UnityEngine;

public class RandomHexagon : MonoBehaviour
{

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // Each bound Vector2 is used as a range, with its x as the minimum and its y as the
            // maximum.
            child.localPosition = new Vector3(
                    Random.Range(GameController.instance.currentLevel.xBound.x, GameController.instance.currentLevel.xBound.y),
                    Random.Range(GameController.instance.currentLevel.yBound.x, GameController.instance.currentLevel.yBound.y),
                    0
                );
            child.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
        }

    }
}
