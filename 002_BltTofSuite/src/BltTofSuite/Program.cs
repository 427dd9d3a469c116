/*
 * Runs a new WPF Application with a BltTofSuiteWindow as its main window.
 */
using System;
using System.Windows;

namespace Blt_Tof_Suite
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new BltTofSuiteWindow());
        }
    }
}
