/*
 * A board's undo history: operations are pushed as they happen, undo moves them to the redo stack
 * and redo moves them back; a new operation clears what could be redone.
 */
using System.Collections.Generic;
using Sytazo.Documents;

namespace Sytazo.Paint.Framework
{
    /// <summary>
    /// 撤销重做栈。
    /// </summary>
    public class UndoRedoProvider
    {
        private readonly Stack<IOperation> _undoStack = new Stack<IOperation>();
        private readonly Stack<IOperation> _redoStack = new Stack<IOperation>();

        /// <summary>
        /// 记录一个已完成的操作。
        /// </summary>
        public void Insert(IOperation operation)
        {
            _undoStack.Push(operation);
            _redoStack.Clear();
        }

        /// <summary>
        /// 撤销最近的 <paramref name="steps"/> 步操作。
        /// </summary>
        public void Undo(int steps)
        {
            for (var i = 0; i < steps && _undoStack.Count > 0; i++)
            {
                var operation = _undoStack.Pop();
                operation.Undo();
                _redoStack.Push(operation);
            }
        }

        /// <summary>
        /// 重做最近撤销的 <paramref name="steps"/> 步操作。
        /// </summary>
        public void Redo(int steps)
        {
            for (var i = 0; i < steps && _redoStack.Count > 0; i++)
            {
                var operation = _redoStack.Pop();
                operation.Redo();
                _undoStack.Push(operation);
            }
        }

        /// <summary>
        /// 清空撤销和重做记录。
        /// </summary>
        internal void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }
    }
}
