/*
 * Starts the validator by installing a last-chance exception handler, setting up WinForms
 * rendering and DevExpress skinning, then running ValidatorForm with the raw arguments; any
 * exception escaping startup or the message loop goes to that handler.
 */
using Shared.UI.Forms;
using System;
using System.Diagnostics;
using System.Windows.Forms;

#pragma warning disable 1587

///
/// \class MELLAZO::XmlValidator::Program
///
/// \ingroup XmlValidator
///
///
/// \brief The starter class for the XML validator
///

#pragma warning restore 1587

namespace MELLAZO.XmlValidator
{
    static class Program
    {
        ///
        /// \brief The main entry point for the application
        ///
        /// \param args --> Program/process arguments
        ///
        [STAThread]
        static void Main( string[] args )
        {
            // Installed first so failures in the setup below are also covered.
            Shared.FeedbackClient.LastChanceExceptionHandler.Initialize();

            try
            {
                Application.EnableVisualStyles();
                // Must run before any window is created, or WinForms throws.
                Application.SetCompatibleTextRenderingDefault( false );

                try
                {
                    DevExpress.Skins.SkinManager.SetDPIAware();
                }
                catch( Exception )
                {
                    // A DPI-awareness failure is not fatal: startup continues, pausing only under
                    // a debugger.
                    if( Debugger.IsAttached )
                    {
                        Debugger.Break();
                    }
                }

                DevExpress.Skins.SkinManager.EnableFormSkins();

                // Blocks until the form closes.
                Application.Run( new ValidatorForm( args ) );
            }
            catch( Exception e )
            {
                Shared.FeedbackClient.LastChanceExceptionHandler.ProcessException( e );
            }
        }
    }
}
