using System;
using System.Linq;

namespace LFAOIRecipe
{
    /// <summary>
    /// The wizard of a recipe page: Procedures are its steps in order and CurrentContent is the page
    /// of the open step. A step opens only when every step before it is completed.
    /// </summary>
    internal class ProcedureControl : ViewModelBase
    {
        private IProcedure[] procedures;
        private int procedureIndex = -1;
        private object currentContent;

        public IProcedure[] Procedures
        {
            get { return procedures; }
            set { OnPropertyChanged(ref procedures, value); }
        }

        public object CurrentContent
        {
            get { return currentContent; }
            private set { OnPropertyChanged(ref currentContent, value); }
        }

        /// <summary>
        /// The open step; the step list of the page sets it.
        /// </summary>
        public int ProcedureIndex
        {
            get { return procedureIndex; }
            set { ProcedureChanged(value); }
        }

        /// <summary>
        /// Opens step index and calls its Initial, which shows its data in the window. A refused
        /// step leaves the open one as it is; the notification puts the page's list back on it.
        /// </summary>
        public void ProcedureChanged(int index)
        {
            if (index < 0 || index == procedureIndex)
                return;
            IProcedure open = Procedures.Take(index).FirstOrDefault(p => !p.CheckCompleted());
            if (open != null)
            {
                System.Windows.MessageBox.Show("请先完成: " + open.DisplayName);
                OnPropertyChanged(nameof(ProcedureIndex));
                return;
            }
            procedureIndex = index;
            CurrentContent = Procedures[index].Content;
            OnPropertyChanged(nameof(ProcedureIndex));
            try
            {
                Procedures[index].Initial();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
    }
}
