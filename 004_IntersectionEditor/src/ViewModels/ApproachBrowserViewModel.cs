/*
 * Lists the approach view models of a topology in the object browser and handles the add, remove
 * and duplicate commands for them. Setting TopologyVM points the item list at the topology's
 * ApproachVMs collection and selects its first approach. The command methods then read that
 * collection and hand the actual insertion and removal to the topology's AddChildDelegate or the
 * selected item's parent RemoveChildDelegate. New and duplicated approaches are given X positions
 * beyond the rightmost lane node X.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Linq;
using Caliburn.Micro;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using System.Windows;
using System.Collections.Generic;

namespace IntersectionEditor.ViewModels
{
  [Export(typeof(ApproachBrowserViewModel))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ApproachBrowserViewModel : AbstractBrowserViewModel
  {
    protected BindableCollection<ApproachViewModel> items;
    protected AbstractTopologyViewModel topologyVM;


    [ImportingConstructor]
    public ApproachBrowserViewModel(IEventAggregator events) : base(events)
    {
      items = new BindableCollection<ApproachViewModel>();
    }

    public override IEnumerable Items
    {
      get { return items; }
    }

    public AbstractTopologyViewModel TopologyVM
    {
      get
      {
        return topologyVM;
      }
      set
      {
        topologyVM = value;
        // items now refers to the topology's own collection, not a copy, and the line throws if
        // TopologyVM is set to null.
        items = topologyVM.ApproachVMs;
        if (items.Count > 0)
          SelectedItem = items[0];
        else
          SelectedItem = null;
        // Items must be re-announced because the collection instance itself changed, not only its
        // contents.
        NotifyOfPropertyChange("Items");
      }
    }

    protected override bool CanExecuteAdd()
    {
      // Adding needs a reference point in the topology, and TopologyVM must already be set or this
      // throws.
      return TopologyVM.RefPointVM != null;
    }

    protected override void ExecuteAdd()
    {
      ApproachViewModel object_vm = TopologyObjectViewModelFactory.CreateApproachViewModel(TopologyVM.DefaultNewApproachID);

      // place approach to the right of the rightmost node x, approach id helps to differentiate the approaches when located at same position

      double maxValue = RightmostNodeX();
      // Builds a 10-by-10 square offset by the approach ID on both axes; for example, rightmost
      // node X 50 and ID 3 give corners (53,3), (63,3), (63,13), (53,13).
      object_vm.PolygonPoints = new List<Point>();
      object_vm.PolygonPoints.Add(new Point(maxValue + object_vm.ApproachID, object_vm.ApproachID));
      object_vm.PolygonPoints.Add(new Point(maxValue + object_vm.ApproachID + 10, object_vm.ApproachID));
      object_vm.PolygonPoints.Add(new Point(maxValue + object_vm.ApproachID + 10, object_vm.ApproachID + 10));
      object_vm.PolygonPoints.Add(new Point(maxValue + object_vm.ApproachID, object_vm.ApproachID + 10));

      TopologyVM.AddChildDelegate?.Invoke(object_vm, -1);
    }

    protected override bool CanExecuteRemove()
    {
      return items.Count > 0 && SelectedItem is ApproachViewModel;
    }

    protected override void ExecuteRemove()
    {
      if(SelectedItem == null)
      {
        return;
      }
      // Removal goes through the selected item's parent, after which selection falls back to the
      // first remaining approach or to null.
      ITopologyObjectViewModel parent = SelectedItem.Parent;
      parent.RemoveChildDelegate.Invoke(SelectedItem);
      ResetSelectedItem();
    }

    protected override bool CanExecuteDuplicate()
    {
      return SelectedItem is ApproachViewModel && CanExecuteAdd();
    }

    protected override void ExecuteDuplicate()
    {
      // duplicate the approach only
      ApproachViewModel approach_vm = SelectedItem as ApproachViewModel;
      if (approach_vm == null)
        return;
      ApproachViewModel new_approach_vm = approach_vm.Clone() as ApproachViewModel;
      // The clone gets a fresh ID from the topology instead of keeping the original's ID.
      new_approach_vm.ApproachID = TopologyVM.DefaultNewApproachID;

      //move duplicated approach towards right
      double rightmost_node_x = RightmostNodeX();
      // Shifts only X so the clone's left edge sits 5 units past the rightmost node; for example,
      // rightmost node 100 and clone left edge 40 give a shift of 65 and a new left edge of 105.
      double shift_value = rightmost_node_x - LeftmostApproachX(new_approach_vm.PolygonPoints) + 5;
      for (int i = 0; i < new_approach_vm.PolygonPoints.Count; i++)
      {
        new_approach_vm.PolygonPoints[i] = new Point(new_approach_vm.PolygonPoints[i].X + shift_value, new_approach_vm.PolygonPoints[i].Y);
      }
      TopologyVM.AddChildDelegate?.Invoke(new_approach_vm, -1);
    }
   
    public override void ResetSelectedItem()
    {
      if (items.Count > 0)
        SelectedItem = items[0];
      else
        SelectedItem = null;
    }

    private double RightmostNodeX()
    {
      List<double> x_list = new List<double>();
      foreach (var lane_vm in TopologyVM.LaneVMs)
      {
        foreach (var nodeXYVM in lane_vm.NodeVMs)
        {
          x_list.Add(nodeXYVM.X);
        }
      }
      // With no lane nodes at all, 10 serves as the base X.
      return x_list.Count == 0 ? 10 : x_list.Max();
    }

    private double LeftmostApproachX(List<Point> PoloygonPoints)
    {
      List<double> x_list = new List<double>();
      for(int i = 0; i < PoloygonPoints.Count; i++)
      {
        x_list.Add(PoloygonPoints[i].X);
      }
      // An empty polygon counts as having a left edge at 0.
      return x_list.Count == 0 ? 0 : x_list.Min();
    }
  }

}
