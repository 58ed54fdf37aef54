/*
 * Maps one column header of an input file to a product field chosen from a given list of product
 * headers.
 */
using System;
using System.Collections.Generic;

namespace DataWizardNG.Data.Configuration
{
    public class HeaderItem
    {
        private string selectedProductHeader;

        /// <summary>
        /// Trims and uppercases the cell, so " email " becomes "EMAIL", and selects it only on an
        /// exact match in productHeaders, otherwise "Ignore". A null cell or a null list throws.
        /// </summary>
        public HeaderItem(string cell, int column, IList<string> productHeaders)
        {
            ProductHeaders = productHeaders;
            Column = column;
            Cell = cell.Trim().ToUpper();
            SelectedProductHeader = "Ignore";
            if (ProductHeaders.Contains(Cell))
            {
                SelectedProductHeader = Cell;
            }
        }

        public string Cell { get; set; }

        public string OriginalCell { get; set; }
        public int Column { get; set; }
        public string SelectedProductHeader
        {
            get { return selectedProductHeader; }
            set
            {
                selectedProductHeader = value;
            }
        }

        public IList<string> ProductHeaders { get; set; }

        public event EventHandler HeaderItemChanged;
    }
}
