/*
 * Starts a WPF Application and runs GarleDexWindow as its main window.
 */
using System;
using System.Windows;

namespace GarleDex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run(new GarleDexWindow());
        }
    }
}
