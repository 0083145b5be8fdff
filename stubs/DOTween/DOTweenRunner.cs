// Stand-in for DOTween (runner): the scene script whose Update advances every running tween.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
