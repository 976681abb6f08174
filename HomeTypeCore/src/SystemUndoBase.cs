/*
 * Keeps one linear history of step records and moves through it with two cursors. pointer indexes
 * the step last applied or undone. floatPointer sits half a step after that step while it is
 * applied and half a step before it once undone. Push appends after the cursor and drops any redo
 * tail. Undo and Redo move the cursor, find the nearest other step with the same id in that
 * direction, and pass both to a static handler method on the registered type, chosen by the step's
 * type field. Init must run first.
 */
using HomeTypes;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace HomeTypeCore {
    /// <summary>
    /// All members are static, so each closed T has one history shared by every caller; steps need
    /// an integer-convertible id field and a type field, both read by reflection.
    /// </summary>
    public class SystemUndoBase<T> {
        public static List<T> undoStack;
        public static int pointer;
        static protected int index = 1;
        /// <summary>当前位置</summary>
        public static float floatPointer;
        static int aa;
        public static int undoLimit { set => aa = value; get => aa; }
        protected static string className;
        protected static Type classType;
        /// <summary>
        /// Returns -1 before Init, so the range check in Move fails instead of indexing a null
        /// list.
        /// </summary>
        protected static int Length { get {
                if ( undoStack == null ) return -1;
                return undoStack.Count;
            }
        }
        public static void Init(int limit, Type type) {
            undoStack = new List<T>();
            pointer = 0;
            floatPointer = -0.5f;
            undoLimit = limit;
            classType = type;
        }
        public static bool UndoEnabled() { return floatPointer > 0; }
        public static bool RedoEnabled() { return Length - 1 > floatPointer; }
        /// <summary>
        /// Trace: from empty (pointer 0, floatPointer -0.5) the first push keeps pointer 0 and sets
        /// floatPointer 0.5; the next sees a difference of 0.5, so pointer becomes 1 and
        /// floatPointer 1.5. After an undo the difference is negative, so RemoveRange drops the
        /// undone step and everything after it before the add.
        /// </summary>
        protected static void Push(T sp) {
            var _differance = floatPointer - pointer;
            if (_differance > 0) {
                pointer++;
            }
            floatPointer++;
            undoStack.RemoveRange(pointer, Length - pointer);
            undoStack.Add(sp);
            // 超过步数上限时丢弃最早的一步，两个游标随之前移
            if (undoLimit > 0 && Length > undoLimit) {
                undoStack.RemoveAt(0);
                pointer--;
                floatPointer--;
            }
        }
        public static T Undo() {
            var _sp = Move(-1);
            if (_sp != null) {
                var id = _sp.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_sp);
                var last = Find(Convert.ToInt32(id), -1);
                Handler(_sp, last, -1); 
            }
            return _sp;
        }
        public static T Redo() {
            var _sp = Move(1);
            if (_sp != null) {
                var id = _sp.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_sp);
                var last = Find(Convert.ToInt32(id), 1);
                Handler(_sp, last, 1);
            }
            return _sp;
        }
        /// <summary>
        /// Adding half a step in the move direction and truncating gives the index being crossed:
        /// 1.5 back gives 1, 0.5 forward also gives 1, and -0.5 back gives -1, which is refused and
        /// returns default.
        /// </summary>
        protected static T Move(int dir) {
            T _sp = default(T);
            int temp = (int)(floatPointer + (dir * 0.5f));
            if (temp >= 0 && temp < Length) {
                pointer = temp;
                floatPointer += dir;
                _sp = undoStack[pointer];
            }
            return _sp;
        }
        protected static T Find(int id, int dir) {
            return Find(id, dir, pointer);
        }
        /// <summary>
        /// The oldest match wins; GetField without binding flags sees only a public id field.
        /// </summary>
        public static T Find(int id) {
            for (int i = 0; i < Length; i++) {
                T v = undoStack[i];
                if (Convert.ToInt32(v.GetType().GetField("id").GetValue(v)) == id) return undoStack[i];
            }
            
            return default(T); ;
        }
        /// <summary>
        /// The scan starts one past start, so the step itself is excluded; default comes back when
        /// no match exists, and handlers receive that as last.
        /// </summary>
        public static T Find(int id, int dir,int start) {
            if (dir == 1) {
                for (int i = start + 1; i < Length; i++) {
                    T v = undoStack[i];
                    var id2 = v.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(undoStack[i]);
                    if (Convert.ToInt32(id2) == id) return undoStack[i];
                }
            }
            else if (dir == -1) {
                for (int i = start - 1; i >= 0; i--) {
                    if (Length > 0 && i >= 0) {
                        T v = undoStack[i];
                        var id2 = v.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(undoStack[i]);
                        if (Convert.ToInt32(id2) == id) return undoStack[i];
                    }
                }
            }
            return default(T);
        }
        /// <summary>
        /// GetMethod by name alone finds only public methods; the method is invoked as static, and
        /// a type without a matching method is skipped silently.
        /// </summary>
        protected static void Handler(T sp, T last, int dir) {
            string methodName = "Handler" + sp.GetType().GetField("type", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sp).ToString();
            Type t = classType;
            MethodInfo mi = t.GetMethod(methodName); 
            if (mi != null) mi.Invoke(null, new object[] { sp, last, dir });
        }
        //刪除撤銷步驟
        public static void Clear() {
            undoStack = new List<T>();
            pointer = 0;
            floatPointer = -0.5f;
        }
        public static void Clear(int id) {
            List<T> _removeArray = new List<T>();
            foreach (T v in undoStack) {
                
                var id2 = v.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(v);
                if (Convert.ToInt32(id2) == id) {
                    _removeArray.Add(v);
                }
            }
            foreach (T v in _removeArray) {
                // floatPointer drops once per removed step that was applied, and pointer then
                // rests on the last applied step that remains.
                if (undoStack.IndexOf(v) < floatPointer) floatPointer--;
                undoStack.Remove(v);
            }
            pointer = Math.Max(0, (int)(floatPointer - 0.5f));
        }
        public static void ModifyId(int fromId,int toId) {
            foreach (T v in undoStack) {
                var id = v.GetType().GetField("id", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (Convert.ToInt32(id.GetValue(v)) == fromId) {
                   id.SetValue(v, toId);
                }
            }
        }
    }
}
