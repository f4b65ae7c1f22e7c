/*
 * Z-order hints for elements that are about to be added: an element can ask to be inserted right
 * after another one. Slide.Add takes the hint once and then forgets it.
 */
using System.Runtime.CompilerServices;

namespace Sytazo.Paint.Framework.Level
{
    /// <summary>
    /// 元素插入时相对参考元素的位置。
    /// </summary>
    public enum InsertAction
    {
        /// <summary>
        /// 插入到参考元素之后。
        /// </summary>
        InsertAfterElement,
    }

    /// <summary>
    /// 元素第一次添加到幻灯片时使用的层级信息。
    /// </summary>
    public class InitializedLevelProperties
    {
        /// <summary>
        /// 创建层级信息。
        /// </summary>
        /// <param name="element">参考元素。</param>
        /// <param name="insertAction">相对参考元素的插入方式。</param>
        public InitializedLevelProperties(Element element, InsertAction insertAction)
        {
            Element = element;
            InsertAction = insertAction;
        }

        /// <summary>
        /// 参考元素。
        /// </summary>
        public Element Element { get; }

        /// <summary>
        /// 相对参考元素的插入方式。
        /// </summary>
        public InsertAction InsertAction { get; }
    }

    /// <summary>
    /// 管理元素的初始层级信息。
    /// </summary>
    public static class LevelManager
    {
        private static readonly ConditionalWeakTable<Element, InitializedLevelProperties> Pending =
            new ConditionalWeakTable<Element, InitializedLevelProperties>();

        /// <summary>
        /// 设置元素下一次添加到幻灯片时使用的层级信息。
        /// </summary>
        public static void SetInitializedLevelProperties(Element element, InitializedLevelProperties properties)
        {
            Pending.Remove(element);
            Pending.Add(element, properties);
        }

        /// <summary>
        /// 取出并清除元素的初始层级信息，没有时返回 null。
        /// </summary>
        internal static InitializedLevelProperties TakeInitializedLevelProperties(Element element)
        {
            if (!Pending.TryGetValue(element, out var properties))
            {
                return null;
            }

            Pending.Remove(element);
            return properties;
        }
    }
}
