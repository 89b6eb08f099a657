/*
 * Builds the tree model: a group for the general settings, a group for each contour, and the
 * device's own pages. For each page node it keeps a factory that makes the view when asked. The
 * constructor creates DTm first, because Group and Page add their nodes under its root. GetPage
 * turns a selected node into a new view, with its model as DataContext and its ID_ bound to the
 * node's Id. All group nodes share one pair of settings commands, and Dispose passes on to DTm so
 * that its event pool subscriptions end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CommandSample;
using EventPoolEnum;
using Termostat6.Builder;
using Termostat6.Data;
using Termostat6.View._720;

namespace Termostat6.Tree
{
    /// <summary>
    /// Builds the device tree: the device, its groups (general settings, contours) and their pages.
    /// Page m of a node with Id X has the Id (X &lt;&lt; 8) | 0xD0 | m, e.g. 0xA0B0C2D1 is the valve of contour 2.
    /// </summary>
    public class Tree_Builder : ITree_Builder
    {
        /// <summary>
        /// The key is the node value itself. Only page nodes get an entry, so the device node and
        /// the group nodes have no page.
        /// </summary>
        private readonly Dictionary<TNode, Func<FrameworkElement>> pages = new Dictionary<TNode, Func<FrameworkElement>>();

        public DevTreeModel DTm { get; set; }

        // re-read the settings; write them to the device (a device connection only); the device's ID ("О приборе")
        private readonly ICommand getSettings = new DelegateCommand(() => Request("Чтение настроек", EventPoolAllowedEvents.GetSettings), null);
        /// <summary>
        /// Each command is created once, and Group hands the same instances to every group node.
        /// </summary>
        private readonly ICommand setSettings = new DelegateCommand(() => Request("Запись настроек в прибор", EventPoolAllowedEvents.SaveToDev), o => App.CTi == 0);
        public ICommand AboutDevCommand { get; } = new DelegateCommand(() => Request("Чтение данных о приборе", EventPoolAllowedEvents.GetDevID), o => App.CTi == 0);

        public Tree_Builder()
        {
            DTm = new DevTreeModel(new DevTNode { Name = "Прибор 720", Id = 0xA0B0, IsExpanded = true, SerNum = App.GMModel.SN });
            var general = Group("Общие настройки", 0xA0B0C0);
            Page(general, "Общие", PageId(general, 1), () => new General(), null);
            Page(general, "Датчики", PageId(general, 2), () => new Sensors(), null);
            Page(general, "Схемы", PageId(general, 3), () => new ShemaControl(), null);
            Page(general, "Сервис", PageId(general, 4), () => new Service(), null);
            // Each contour group takes the contour's own ID, so PageId derives the Ids of its
            // pages from it.
            foreach (var c in App.Сontours)
            {
                var contour = Group("Контур " + c.Num, c.ID);
                Page(contour, "Клапан", PageId(contour, 1), () => new Valve(), c.velveModel);
                Page(contour, "Температурный график", PageId(contour, 2), () => new Graphs(), c.grap);
                Page(contour, "Экономичные режимы", PageId(contour, 3), () => new EcoMode(), c.ecoModel);
                Page(contour, "Корректор", PageId(contour, 4), () => new Corector(), c.corrector);
                // The relay page keeps the relay model's own ID instead of a PageId value. A
                // HasChanged or HasError raised with that ID therefore marks this node.
                Page(contour, "Реле", c.relay.ID, () => new Relay(), c.relay);
            }
            // These pages go under the device node after the groups, so they follow the groups in
            // its Children.
            Page(DTm.Root, "Текущие значения", PageId(DTm.Root, 1), () => new Current(), App.currentModel);
            Page(DTm.Root, "Часовой архив", PageId(DTm.Root, 2), () => new HourlyArchives(), App.hourModel);
            Page(DTm.Root, "Архив НС", PageId(DTm.Root, 3), () => new NSArchives(), App.NSModel);
            Page(DTm.Root, "Журнал событий", PageId(DTm.Root, 4), () => new EventsArchives(), App.EventsRecordModel);
            Page(DTm.Root, "Диагностика", PageId(DTm.Root, 5), () => new Diagnostica(), App.diagnostics);
        }

        private static long PageId(TreeNode<TNode> parent, int m)
        {
            // Shift binds tighter than |, so this is (Id << 8) | 0xD0 | m. For the general group
            // 0xA0B0C0 and m = 3 it gives 0xA0B0C0D3. An m of 16 or more would overlap the 0xD0
            // bits and repeat a lower Id.
            return parent.Value.Id << 8 | 0xD0 | (long)m;
        }

        private TreeNode<TNode> Group(string name, long id)
        {
            // Group nodes carry the shared commands, start expanded, and take their access level
            // from App.GMModel.nAccess at the moment they are built.
            var node = new NodeTNode { Name = name, Id = id, IsExpanded = true, GetSettingsCommand = getSettings, SetSettingsCommand = setSettings };
            node.Dowork(Works.nAccess, App.GMModel.nAccess, "");
            return DTm.Root.Add(node);
        }

        private static void Request(string text, EventPoolAllowedEvents request)
        {
            // The status bar message is fired before the request event itself.
            App.Eventpool.FireEvent(EventPoolAllowedEvents.OnStatusBarMsgCame.ToString(), new UEventPools.ElementEventArgs(text));
            App.Eventpool.FireEvent(request.ToString());
        }

        /// <summary>
        /// Adds a page node under parent; its view gets model as DataContext (null: the view sets its own).
        /// </summary>
        private void Page(TreeNode<TNode> parent, string name, long id, Func<FrameworkElement> view, object model)
        {
            var node = parent.Add(new SheetTNode { Name = name, Id = id, CanChanged = true, CanError = true }).Value;
            // The factory captures view and model. Each call builds a new view, so reopening a
            // page gives a new element with the same model object.
            pages[node] = () =>
            {
                var page = view();
                if (model != null)
                    page.DataContext = model;
                return page;
            };
        }

        /// <summary>
        /// The page of a node (null for a group), with its ID_ bound to the node's Id.
        /// </summary>
        public FrameworkElement GetPage(TNode node)
        {
            Func<FrameworkElement> make;
            // A null node, the device node and the group nodes have no factory and give null,
            // which empties the page area in DevTree.
            if (node == null || !pages.TryGetValue(node, out make))
                return null;
            var page = make();
            // Only views that register a dependency property named ID_ on their own type get the
            // binding. FromName gives null for all others.
            var id = DependencyPropertyDescriptor.FromName("ID_", page.GetType(), page.GetType());
            if (id != null)
                page.SetBinding(id.DependencyProperty, new Binding("Id") { Source = node, Mode = BindingMode.OneWay });
            return page;
        }

        public void Dispose()
        {
            DTm.Dispose();
        }
    }
}
