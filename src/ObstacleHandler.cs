/*
 * Tracks placed obstacle models and lets the player move them. OnObstacleCreated parents each
 * spawned model under TrackingRoot and selects it. LateUpdate picks obstacles by raycast, drags
 * the selection across the horizontal plane and keeps SelectionHandle beneath it. OnDisable saves
 * local positions for OnEnable to restore. OnObstacleCleared destroys every model and zeroes each
 * obstacle type's placed count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObstacleHandler : SingletonBehaviour<ObstacleHandler>
{
    public Obstacle Obstacle;

    public GameObject SelectObstacleModel;
    public GameObject SelectionHandle;
    public GameObject TrackingRoot;
    Rigidbody ObstacleRigidBody;
    public Vector3 HeightOffset;

    AudioSource audioSource;
    public AudioClip BloopHigh;
    public AudioClip BloopLow;

    List<GameObject> obstacleModels = new List<GameObject>();
    List<Vector3> obstaclePositions = new List<Vector3>();

    Camera arCamera;
    bool dragging;
    Vector3 prevWorldPosition = Vector3.zero;

    public ValueInt PlayMode;
    public ValueInt EditMode;

    /// <summary>
    /// Each placed obstacle type is stored once, so OnObstacleCleared can reset its count.
    /// </summary>
    List<Obstacle> obstacles = new List<Obstacle>();

    List<RaycastResult> tempRaycastResults = new List<RaycastResult>();

    // Start is called before the first frame update
    void Start()
    {
        arCamera = DrariZoApp.Instance.ARCamera.GetComponent<Camera>();
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // Restores models in the order OnDisable saved them, lifted 0.1 units and with rotation
        // cleared. Before any disable the list is empty and nothing moves.
        for (int i = 0; i < obstaclePositions.Count; i++) 
        {
            obstacleModels[i].transform.localRotation = Quaternion.identity;
            obstacleModels[i].transform.localPosition = obstaclePositions[i] + Vector3.up * 0.1f;
        }
    }

    void OnDisable()
    {
        obstaclePositions.Clear();
        foreach (GameObject obstacleModel in obstacleModels) 
        {
            if (obstacleModel != null) 
            { 
                obstaclePositions.Add(obstacleModel.transform.localPosition);
            }
        }
        if (SelectionHandle != null)
        {
            SelectionHandle.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        OnObstacleCleared();
        obstacleModels.Clear();
        obstaclePositions.Clear();
    }

    public void OnObstacleCreated(Obstacle obstacle, GameObject obstacleModel, Button obstacleButton) 
    {
        this.Obstacle = obstacle;
        SelectObstacleModel = obstacleModel;
        // Passing false keeps the local position the caller set, so it becomes an offset from
        // TrackingRoot.
        SelectObstacleModel.transform.SetParent(TrackingRoot.transform, false);

        ObstacleRigidBody = SelectObstacleModel.GetComponent<Rigidbody>();

        obstacleModels.Add(obstacleModel);

        if (!obstacles.Contains(obstacle)) 
        {
            obstacles.Add(obstacle);
        }
        audioSource.PlayOneShot(BloopLow, 0.5f);
    }

    public void OnObstacleCleared()
    {
        Obstacle = null;
        SelectObstacleModel = null;
        dragging = false;

        // Hands a body that may be mid-drag back to physics before its reference is dropped.
        if (ObstacleRigidBody)
        {
            ObstacleRigidBody.isKinematic = false;
        }

        ObstacleRigidBody = null;
        while (obstacleModels.Count > 0) 
        {
            GameObject obstacleModel = obstacleModels[0];
            obstacleModels.RemoveAt(0);
            Destroy(obstacleModel);
        }

        foreach (Obstacle obstacle in obstacles) 
        {
            // Zeroing placedCount lets ObstacleSelection buttons become interactable again, since
            // they stay enabled only while placedCount is below maxCount.
            obstacle.placedCount = 0;
        }
        obstacleModels.Clear();
        obstaclePositions.Clear();
    }

    public void LateUpdate()
    {
        if (SelectionHandle != null) 
        {
            SelectionHandle.SetActive(SelectObstacleModel != null);
        }

        if (SelectObstacleModel == null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0)) 
        {
            // A press on UI is ignored, so tapping a button does not also start a drag.
            if (IsOverGui()) 
            {
                Debug.Log("OverGUI");
                return;
            }

            Ray ray = arCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            // Only obstacle-layer colliders within 5 units can be picked. A hit switches the
            // selection to that model; a miss still drags the current selection.
            int layerMask = 1 << LayerMask.NameToLayer("obstacles");
            bool raycastResult = Physics.Raycast(ray, out hit, 5.0f, layerMask);
            if (raycastResult) 
            {
                Debug.Log(hit.collider.name);
                SelectObstacleModel = hit.collider.gameObject;
                ObstacleRigidBody = hit.rigidbody;
            }
            // Kinematic, so physics does not fight the drag while the model is lifted by
            // HeightOffset.
            ObstacleRigidBody.isKinematic = true;
            dragging = true;
            SelectObstacleModel.transform.position += HeightOffset;
            audioSource.PlayOneShot(BloopLow, 0.5f);
            // Screen points are projected at the camera's distance to TrackingRoot, so pointer
            // motion maps to world motion at the play area's depth.
            float dist = (arCamera.transform.position - TrackingRoot.transform.position).magnitude;
            prevWorldPosition = arCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist));
        }

        if (Input.GetMouseButton(0) && dragging) 
        {
            float dist = (arCamera.transform.position - TrackingRoot.transform.position).magnitude;
            Vector3 clickPointWorld = arCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist));
            Vector3 deltaWorldPosition = clickPointWorld - prevWorldPosition;
            // Dropping the vertical part makes the model slide horizontally. The new point becomes
            // the base for the next frame's delta.
            deltaWorldPosition.y = 0.0f;

            prevWorldPosition = clickPointWorld;

            SelectObstacleModel.transform.position += deltaWorldPosition;
        }

        if (Input.GetMouseButtonUp(0) && dragging) 
        {
            dragging = false;
            // Undoes the lift and returns the model to physics.
            SelectObstacleModel.transform.position -= HeightOffset;
            ObstacleRigidBody.isKinematic = false;
            audioSource.PlayOneShot(BloopHigh, 0.33f);
        }

        // track selection handle to object
        if (SelectionHandle != null) 
        {
            // Follows the model in x and z but keeps the handle's own height.
            Vector3 selectionHandlePosition = SelectObstacleModel.transform.position;
            selectionHandlePosition.y = SelectionHandle.transform.position.y;
            SelectionHandle.transform.position = selectionHandlePosition;
        }
    }

    public bool IsOverGui()
    {
        // True when any UI raycast hit under the pointer is on the "UI" layer; false when there is
        // no current EventSystem.
        EventSystem uiEventSystem = UnityEngine.EventSystems.EventSystem.current;

        if (uiEventSystem != null)
        {
            PointerEventData uiPointerEventData = new PointerEventData(uiEventSystem);
            uiPointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            tempRaycastResults.Clear();
            uiEventSystem.RaycastAll(uiPointerEventData, tempRaycastResults);
            foreach (RaycastResult r in tempRaycastResults)
            {
                if (r.gameObject != null && r.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    return true;
                }
            }
        }

        return false;
    }

}
