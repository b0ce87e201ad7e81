/*
 * Base for Unity views: Open and Close toggle the GameObject's active state; other hooks are empty
 * overrides.
 */
using UnityEngine;
public class UIView:UnityEngine.MonoBehaviour
{
	public UIView ()
	{
	}
	virtual protected void Awake()
	{
	}
	virtual protected void Start()
	{
	}
	virtual public void Open()
	{
		// First activation also lets Unity run Awake and Start if they haven't run.
		gameObject.SetActive(true);
	}
	virtual public void Init()
	{
	}
	virtual public void Close()
	{
		gameObject.SetActive(false);
	}

}
