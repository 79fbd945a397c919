// Stand-in for the engine (UnityEngine), not the engine itself: mRC is row R, column C, stored column by column.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero
        {
            get { return new Matrix4x4(); }
        }

        public Matrix4x4 transpose
        {
            get
            {
                return new Matrix4x4
                {
                    m00 = this.m00, m10 = this.m01, m20 = this.m02, m30 = this.m03,
                    m01 = this.m10, m11 = this.m11, m21 = this.m12, m31 = this.m13,
                    m02 = this.m20, m12 = this.m21, m22 = this.m22, m32 = this.m23,
                    m03 = this.m30, m13 = this.m31, m23 = this.m32, m33 = this.m33
                };
            }
        }
    }
}
