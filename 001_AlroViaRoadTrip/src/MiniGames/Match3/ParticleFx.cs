/*
 * A particle effect that can tween itself to a point and destroy itself on arrival. The move takes
 * the given duration plus the inspector's extra time, which is limited to 0 to 5 seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    public class ParticleFx : ParticleBase
    {
        [SerializeField] private ParticleSystem particleSystem1;
        [SerializeField] private ParticleSystem particleSystem2;
        [SerializeField, Range(0f,5f)] private float time;

        public void Move(Vector3 end, float duration)
        {
            transform.DOMove(end, duration + time)
                     .OnComplete(() => Destroy(gameObject));
        }
    }
}
