/*
 * Lets a manual rendering pass be interrupted when ongoing operations would be affected.
 */
namespace Sytazo.Paint
{
    public interface IAdornerRender
    {
        /// <summary>
        /// 打断渲染
        /// <para>手动渲染过程中，操作会被影响的情况下调用</para>
        /// </summary>
        void InterruptRender();
    }
}
