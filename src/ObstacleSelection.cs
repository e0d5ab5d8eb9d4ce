/*
 * A button for one obstacle type. OnLoad sets the type and icon, Update disables the button once
 * placedCount reaches maxCount, and a click spawns the model and passes it to ObstacleHandler.
 */
using UnityEngine.UI;
using UnityEngine;

public class ObstacleSelection : MonoBehaviour
{
	public Obstacle obstacle;
	public Image ToggleSprite;
	public Button Button;

	void Awake()
	{
		Button = GetComponent<Button>();
	}

	void Update()
	{
		Button.interactable = obstacle.placedCount < obstacle.maxCount;
		ColorBlock cb = Button.colors;
		Button.colors = cb;
	}

	public void OnLoad(Obstacle _obstacle)
	{
		obstacle = _obstacle;
		ToggleSprite.sprite = obstacle.UIIcon;
		ColorBlock cb = Button.colors;
		Button.colors = cb;
	}

	public void OnButtonClicked()
	{
		Debug.Log("OnButtonClicked");

		if (obstacle.placedCount >= obstacle.maxCount)
		{
			return;
		}

		GameObject obstacleModel = GameObject.Instantiate(obstacle.ModelPrefab);

		// Picks a random unit direction on the ground plane: (0.6, 0.8) becomes (0.6, 0, 0.8), one
		// unit from TrackingRoot after parenting.
		Vector3 obstaclePlacementPosition = Random.insideUnitCircle.normalized;
		obstaclePlacementPosition.z = obstaclePlacementPosition.y;
		obstaclePlacementPosition.y = 0.0f;

		obstacleModel.transform.localPosition = obstaclePlacementPosition;

		obstacle.placedCount++;

		ObstacleHandler.Instance.OnObstacleCreated(obstacle, obstacleModel, Button);
		obstacleModel.SetActive(true);
	}
}
