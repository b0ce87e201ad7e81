/*
 * Opens with a message and closes itself one second later through a coroutine. Closing earlier
 * stops that coroutine, so it cannot close the panel again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TipsPanel : UIView {

    public Text text;
    Transform self;
    private Coroutine _coroutine;

    public void ShowTipsMessgae(string message) {

        base.Open();
        text.text = message;
        _coroutine = StartCoroutine(WaitTimer());
    }

    IEnumerator WaitTimer()
    {
        yield return new WaitForSeconds(1f);
        Close();
    }

    public override void Close()
    {
        if(_coroutine!=null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        base.Close();
    }
}
