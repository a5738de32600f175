/*
 * Hides itself at startup, reappears at its starting position on Trigger, and hides again after
 * ten unscaled seconds; another Trigger restarts the count.
 */
using UnityEngine;

public class SecretCube : MonoBehaviour
{
    private Vector3 _originPosition;
    private float _timer;
    private const float _timeBeforeVanishing = 10f;

    private void Awake()
	{
		_originPosition = transform.position;
		gameObject.SetActive(false);
	}

    
	private void Update()
	{
		_timer += Time.unscaledDeltaTime;

        if (_timer < _timeBeforeVanishing)
			return;

        gameObject.SetActive(false);
	}

    public void Trigger()
    {
        gameObject.SetActive(true);
        _timer = 0f;
        transform.position = _originPosition;		
    }
}
