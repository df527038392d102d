using System;
using System.IO;
using System.Windows;

namespace LFAOIRecipe
{
    /// <summary>
    /// The start: one window showing MainUI. The first argument names the product folder,
    /// else "Product" beside the program is used.
    /// </summary>
    static class App
    {
        [STAThread]
        static void Main(string[] args)
        {
            FilePath.ProductDirectory = args.Length > 0 ? args[0]
                : FilePath.EnsureDirectoryExisted(Path.Combine(AppContext.BaseDirectory, "Product"));
            new Application().Run(new Window { Title = "LFAOIRecipe", Content = new MainUI() });
        }
    }
}
