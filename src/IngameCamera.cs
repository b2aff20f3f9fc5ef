/*
 * Moves and zooms an orthographic camera on each physics step, in one of two modes. In props view
 * it frames the loaded prop placers: a single placer is shown at size 50, and several are fitted
 * in a padded bounding box. Otherwise it follows the current doll's target, zooms out as the
 * target pulls ahead of the camera, and adds random shake while Shake is active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IngameCamera : MonoBehaviour
{
    public GameController gc;

    /// <summary>
    /// Smoothing time used for both position and zoom while following the doll.
    /// </summary>
    public float TimeZoom
    {
        get { return _time; }
        set { _time = value; }
    }

    private float _time = .1f;
    /// <summary>
    /// How much size is added per unit of distance between the camera and its target.
    /// </summary>
    private float _zoom = .2f;
    private Transform _transform;

    private Transform dollTarget
    {
        get
        {
            return gc.currentDoll.transformToFollow;
        }
    }

    private Vector3 _velocity;
    private Vector3 _newPosition;

    public float OrthoSize
    {
        get { return cam.orthographicSize; }
        set { cam.orthographicSize = value; }
    }
    /// <summary>
    /// Size recorded in Awake; the follow-mode zoom scales from this value.
    /// </summary>
    private float _originOrtho;
    private float _newOrtho;

    private float _orthoVelocity;
    private float _shakeStrength = 0f;

    public bool propsView = false;
    public Camera cam;
    public List<Transform> loadedPropPlacers;
    private float CameraSmoothTime = 0.01f;
    private float maxZoom = 40;

    void Awake()
    {
        propsView = false;
        _transform = transform;
        _originOrtho = this.OrthoSize;
    }

    void FixedUpdate()
    {
        if (propsView == true)
        {
            float boundingBox = 3f;
           

            // vel and sizeVelocity are reset on each step, so SmoothDamp carries no velocity from
            // one step to the next.
            Vector3 vel = Vector3.zero;
            // A single placer is centred 10 units back on Z at a fixed size of 50.
            if (loadedPropPlacers.Count == 1)
            {
                float sizeVelocity = 0f;
                cam.transform.position = Vector3.SmoothDamp(cam.transform.position, loadedPropPlacers[0].position - new Vector3(0, 0, 10), ref vel, CameraSmoothTime * Time.timeScale, 600);
                cam.orthographicSize = Mathf.SmoothDamp(this.cam.orthographicSize, 50, ref sizeVelocity, CameraSmoothTime * Time.timeScale, 300);
            }
            else
            {
                float minX = loadedPropPlacers.Min(s => s.transform.position.x) - boundingBox;
                float maxX = loadedPropPlacers.Max(s => s.transform.position.x) + boundingBox;
                float maxY = loadedPropPlacers.Max(s => s.transform.position.y) + boundingBox;
                float minY = loadedPropPlacers.Min(s => s.transform.position.y) - boundingBox;
                Vector2 boundSize;
                boundSize.x = maxX - minX;
                boundSize.y = maxY - minY;
                float sizeVelocity = 0f;
                Vector3 newPosition = new Vector3((minX + maxX) * 0.5f, (maxY + minY) * 0.5f, -10);
                // Wide boxes use 0.85 times the width and tall ones 1.5 times the height, then
                // both are times 1.5: a 20 by 10 box gives 17 × 1.5 = 25.5.
                float targetOrthoSize = (boundSize.x > boundSize.y ? boundSize.x * 0.85f : boundSize.y * 1.5f) * 1.5f;
                if (targetOrthoSize < 25)
                {
                    targetOrthoSize = 25;
                }
                this.cam.orthographicSize = Mathf.SmoothDamp(this.cam.orthographicSize, targetOrthoSize, ref sizeVelocity, CameraSmoothTime * Time.timeScale, 300);

                cam.transform.position = Vector3.SmoothDamp(cam.transform.position, newPosition, ref vel, CameraSmoothTime * Time.timeScale, 900);
            }
        }
        else
        {
            if (dollTarget == null)
            {
                return;
            }

            _newPosition = Vector3.SmoothDamp(_transform.position, dollTarget.position, ref _velocity, _time);
            // Keeps the camera's own depth, so only X and Y follow the target.
            _newPosition.z = _transform.position.z;

            // Shake is skipped while timeScale is 0, so a paused game holds still.
            if (_shakeStrength > 0 && Time.timeScale > 0)
            {
                _newPosition += new Vector3(Random.Range(-_shakeStrength, _shakeStrength), Random.Range(-_shakeStrength, _shakeStrength));
            }

            _transform.position = _newPosition;

            // Lag is measured after the move. With _originOrtho 10 and a lag of 5: 10 × (1 + 5 ×
            // 0.2) = 20, then 20 × 0.7 + 3.5 = 17, clamped to at most 40.
            _newOrtho = (_originOrtho) * (1 + ((Vector2)(dollTarget.position - _newPosition)).magnitude * _zoom);
            _newOrtho = Mathf.Clamp(_newOrtho * .70f + 3.5f, 0, maxZoom);

            // The 3.5 is added to the target before damping, so the smallest size is 3.5, not 0.
            this.OrthoSize = Mathf.SmoothDamp(this.OrthoSize, _newOrtho, ref _orthoVelocity, _time);
        }

    }

    public void Shake(float duration, float strength)
    {
        StartCoroutine(ShakeCoroutine(duration, strength));
    }

    /// <summary>
    /// Strength stays set for duration seconds of scaled time, then drops to zero.
    /// </summary>
    IEnumerator ShakeCoroutine(float duration, float strength)
    {
        _shakeStrength = strength;
        yield return new WaitForSeconds(duration);
        _shakeStrength = 0f;
    }
}
