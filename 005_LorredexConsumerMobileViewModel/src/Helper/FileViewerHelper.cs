/*
 * Picks the viewer screen for a file: a PDF viewer model or an image viewer model, both built from
 * the same page title and path and returned as a ScreenViewModel.
 */
using System;
namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;
    public static class FileViewerHelper
    {
        /// <summary>
        /// The OpenFile
        /// </summary>
        /// <param name="pageTitle">The <see cref="string"/></param>
        /// <param name="filePath">The <see cref="string"/></param>
        /// <returns>The <see cref="ScreenViewModel"/></returns>
        public static ScreenViewModel OpenFile(string pageTitle, string filePath)
        {
            // Only the path's ending is checked, ignoring case, so "scan.PDF" opens the PDF
            // viewer; any other ending, or no extension, opens the image viewer, and a null path
            // throws.
            if (filePath.EndsWith("pdf", StringComparison.OrdinalIgnoreCase))
            {
                return new PDFViewModel(pageTitle, filePath);
            }
            else
            {
                return new ImageViewModel(pageTitle, filePath);

            }

        }


        /// <summary>
        /// Chooses by the flag alone; the path is passed on unchecked.
        /// </summary>
        public static ScreenViewModel OpenFile(string pageTitle, string filePath, bool isPdf)
        {
            if (isPdf)
            {
                return new PDFViewModel(pageTitle, filePath);
            }
            else
            {
                return new ImageViewModel(pageTitle, filePath);

            }

        }

    }
}
