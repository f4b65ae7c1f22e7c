/*
 * One undoable step of a document: undo reverts it, redo applies it again.
 */
namespace Sytazo.Documents
{
    /// <summary>
    /// 可撤销、可重做的操作。
    /// </summary>
    public interface IOperation
    {
        /// <summary>
        /// 撤销此操作。
        /// </summary>
        void Undo();

        /// <summary>
        /// 重做此操作。
        /// </summary>
        void Redo();
    }
}
