// Stand-in for Cinemachine: a virtual camera that, while active, puts the main camera on its Follow target
// (the brain's work), and its noise stage, whose shake is only written to the trace.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        Transform follow;
        CinemachineBasicMultiChannelPerlin noise;

        public Transform Follow
        {
            get => follow;
            set
            {
                if (follow != value) Engine.Log($"{gameObject.name} follows {value?.gameObject.name}");
                follow = value;
            }
        }

        public T GetCinemachineComponent<T>() where T : class
        {
            noise = noise ?? new CinemachineBasicMultiChannelPerlin { camera = gameObject.name };
            return noise as T;
        }

        void LateUpdate()
        {
            var main = Camera.main;
            if (follow && main)
            {
                main.transform.position = new Vector3(follow.position.x, follow.position.y, main.transform.position.z);
            }
        }
    }

    public class CinemachineBasicMultiChannelPerlin
    {
        internal string camera;
        float amplitude;
        public float m_FrequencyGain;

        public float m_AmplitudeGain
        {
            get => amplitude;
            set
            {
                if (amplitude != value) Engine.Log($"{camera} shake {value}");
                amplitude = value;
            }
        }
    }
}
