// Stand-in for PELLANOR vehicle physics' ground detection: the smoke and dust prefabs of the
// surface particles and the surface each wheel stands on. There are no raycasts: a grounded wheel
// stands on the entity given to it with SetGroundEntity, or else on defaultGroundEntity; a wheel
// in the air stands on nothing (null).
using System.Collections.Generic;
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class GroundDetection
    {
        [System.Serializable]
        public class GroundEntity
        {
            public float smokeIntensity = 1f;
            public float dustIntensity;
            public Color dustColor = Color.white;
        }

        public GameObject smokePrefab;
        public GameObject dustPrefab;
        public GroundEntity defaultGroundEntity = new GroundEntity();

        private Dictionary<PELLANOR.WheelController3D.WheelController, GroundEntity> wheelEntities =
            new Dictionary<PELLANOR.WheelController3D.WheelController, GroundEntity>();

        /// <summary>
        /// Stand-in hook: the surface under this wheel (null goes back to the default).
        /// </summary>
        public void SetGroundEntity(PELLANOR.WheelController3D.WheelController wheelController, GroundEntity entity)
        {
            if (entity == null)
            {
                wheelEntities.Remove(wheelController);
            }
            else
            {
                wheelEntities[wheelController] = entity;
            }
        }

        public GroundEntity GetCurrentGroundEntity(PELLANOR.WheelController3D.WheelController wheelController)
        {
            if (wheelController == null || !wheelController.isGrounded)
            {
                return null;
            }

            GroundEntity entity;
            if (wheelEntities.TryGetValue(wheelController, out entity))
            {
                return entity;
            }
            return defaultGroundEntity;
        }
    }
}
