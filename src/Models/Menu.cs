/*
 * Menu entry carrying an icon, text, color, target type and badge count.
 */
using CysaVik.ViewModels;
using System;

namespace CysaVik.Models
{
    public class Menu : VMBase
    {
        private int count;
        public string Icon { get; set; }
        public string Text { get; set; }
        public string Color { get; set; }
        public Type TargetType { get; set; }
        /// <summary>
        /// Count is the only property here that calls OnPropertyChanged, so changes to the others
        /// after binding raise no notification.
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                count = value;
                OnPropertyChanged(nameof(Count));
            }
        }
    }
}
