/*
 * Receives one call when erasing starts and another when it completes, so implementers can bracket
 * their erase work.
 */
using System.Windows;

namespace Sytazo.Paint.Inks
{
    public interface IEraseSensitive
    {
        /// <summary>
        /// 擦除开始
        /// </summary>
        void OnErasingStarted();

        /// <summary>
        /// 擦除完成
        /// </summary>
        void OnErasingCompleted();
    }
}
