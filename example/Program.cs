/*
 * Builds a small tree by hand, with one controller holding three channels under Targets and two
 * aliases to those channels under Aliases, and reports one channel in error through the document's
 * watcher. It then docks the tree browser, the single-node picker and the error list on one form,
 * and prints the node paths that their events give.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.SystemStorageUI.WinFormsWrapper;

namespace Example
{
    /// <summary>
    /// The library's example: a Windows Forms program that plays the host's part. It builds a small
    /// system definition with the host API's stand-in and shows it in the channel and alias
    /// browser, the single-node picker and the error list. It runs on Windows with .NET Framework
    /// 4.8 only.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The root's constructor creates its Targets and Aliases sections itself, so the nodes
            // below are attached to those sections and not to the root.
            RootType root = new RootType("System Definition", System.IO.Path.Combine(Environment.CurrentDirectory, "Example.def"));
            TargetType controller = new TargetType("Controller", true);
            root.Targets.AttachedChildNodeWithoutCheck(controller);
            ChannelType temperature = new ChannelType("Temperature", false);
            ChannelType pressure = new ChannelType("Pressure", false);
            ChannelType valve = new ChannelType("Valve", true);
            foreach (ChannelType channel in new[] { temperature, pressure, valve })
            {
                controller.AttachedChildNodeWithoutCheck(channel);
            }
            root.Aliases.AttachedChildNodeWithoutCheck(new AliasType("Temp", temperature));
            root.Aliases.AttachedChildNodeWithoutCheck(new AliasType("Open Valve", valve));
            DocumentType document = new DocumentType();
            // Pressure is reported before the error list is attached. In the stub the event then
            // fires with no handler, and the node only enters ErrorInSystem.
            document.StorageWatcher.ReportNodeError(pressure, true);

            TreeAliasBrowserWF browser = new TreeAliasBrowserWF { Dock = DockStyle.Fill, StartNode = root };
            // NodePath joins the names from the root down with '/', so selecting Temperature
            // prints System Definition/Targets/Controller/Temperature.
            browser.OnItemsSelectionChange += nodes => Console.WriteLine("Selected: " + string.Join(", ", nodes.Select(node => node.NodePath)));
            browser.OnDblClicked += node => Console.WriteLine("Double-clicked: " + node.NodePath);

            NodeBrowserWF picker = new NodeBrowserWF { Dock = DockStyle.Top, Height = 30, StartNode = root, Value = temperature };
            picker.OnItemSelectionChange += node => Console.WriteLine("Picked: " + node?.NodePath);

            SystemDefinitionErrorDisplayWinForm errors = new SystemDefinitionErrorDisplayWinForm { Dock = DockStyle.Bottom, Height = 100 };
            errors.AttachDocumentType(document);
            errors.OnErrorEntryDblClicked += node => Console.WriteLine("Error double-clicked: " + node.NodePath);

            Form form = new Form { Text = "System definition browsers", Width = 600, Height = 500 };
            // Windows Forms docks controls from the last added to the first, so the picker and the
            // error list take their strips at the top and bottom first, and the browser, which is
            // filled and added first, takes the space left between them.
            form.Controls.Add(browser);
            form.Controls.Add(picker);
            form.Controls.Add(errors);
            Application.Run(form);
        }
    }
}
