/*
 * A byte grid template with its line index and ball state; GetCount counts the cells equal to 1.
 */
using System;
using Assets.Game.Enums;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Game.Contracts
{
    public class TemplateInfo
    {
        public byte[,] Template;
        public int LineIndex;
        public BallState Type;

        /// <summary>
        /// Taken from dimension 1, so a [7,3] template has RowCount 3.
        /// </summary>
        public int RowCount
        {
            get
            {
                return this.Template.GetLength(1);
            }
        }

        public int GetCount()
        {
            int count = 0;
            for (int i = 0; i < Template.GetLength(0); i++)
            {
                for (int j = 0; j < Template.GetLength(1); j++)
                {
                    if (Template[i, j] == 1)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
