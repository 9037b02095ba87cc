using Microsoft.Xna.Framework;

namespace Particles2DPipelineSample
{
    /// <summary>
    /// The settings of one particle effect, built from XML by the content pipeline and read by
    /// ParticleSystem. Angles are in degrees, speeds in pixels per second, times in seconds.
    /// </summary>
    public class ParticleSystemSettings
    {
        /// <summary> The particle texture's asset name. </summary>
        public string TextureFilename;
        /// <summary> The size of the particle pool. </summary>
        public int MaxParticles;
        /// <summary> The bounds of how many particles one AddParticles call releases. </summary>
        public int MinNumParticles;
        public int MaxNumParticles;
        /// <summary> The range of directions a particle leaves in; 0 is right, 90 down. </summary>
        public float MinDirectionAngle;
        public float MaxDirectionAngle;
        public float MinInitialSpeed;
        public float MaxInitialSpeed;
        /// <summary> Acceleration along the particle's direction; negative slows it. </summary>
        public float MinAcceleration;
        public float MaxAcceleration;
        /// <summary> A constant acceleration on every particle, such as a drifting wind. </summary>
        public Vector2 Gravity;
        /// <summary> How much of the emitter's velocity the particles take on. </summary>
        public float EmitterVelocitySensitivity;
        public float MinLifetime;
        public float MaxLifetime;
        public float MinScale;
        public float MaxScale;
        /// <summary> Spin in radians per second. </summary>
        public float MinRotationSpeed;
        public float MaxRotationSpeed;
        /// <summary> The tint of the particle texture. </summary>
        public Color Color;
        /// <summary> Additive blending when true, alpha blending otherwise. </summary>
        public bool Additive;
    }
}
