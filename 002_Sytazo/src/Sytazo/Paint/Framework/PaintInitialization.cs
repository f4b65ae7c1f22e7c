/*
 * Initialisation hooks: initializers registered once run on every board as it is created.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 墨迹库的初始化器。
    /// </summary>
    public interface IPaintInitializer
    {
        /// <summary>
        /// 全局初始化。
        /// </summary>
        void Initialize();

        /// <summary>
        /// 初始化画板。
        /// </summary>
        void Initialize(Board board);
    }

    /// <summary>
    /// 每个新画板都会运行的初始化器。
    /// </summary>
    public interface IPaintBoardInitializer
    {
        /// <summary>
        /// 初始化画板。
        /// </summary>
        void Initialize(Board board);
    }

    /// <summary>
    /// 管理画板初始化器。
    /// </summary>
    public static class PaintInitializationManager
    {
        private static readonly List<Func<IPaintBoardInitializer>> BoardInitializers =
            new List<Func<IPaintBoardInitializer>>();

        /// <summary>
        /// 注册一个画板初始化器，之后创建的每个画板都会运行它。
        /// </summary>
        public static void RegisterPaintBoardInitializer<T>() where T : IPaintBoardInitializer, new()
        {
            BoardInitializers.Add(() => new T());
        }

        internal static void InitializeBoard(Board board)
        {
            foreach (var create in BoardInitializers)
            {
                create().Initialize(board);
            }
        }
    }
}
