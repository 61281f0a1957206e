using System;
using System.Collections.Generic;
using Rhino.Geometry;


// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace LunchBox
{
  /// <summary>
  /// Measures how far the fourth corner of a four-sided surface is from the plane of the other
  /// three.
  /// </summary>
  public class FlatCheck : Grasshopper.Kernel.GH_Component
  {
    /// <summary>
    /// Each implementation of GH_Component must provide a public 
    /// constructor without any arguments.
    /// Category represents the Tab in which the component will appear, 
    /// Subcategory the panel. If you use non-existing tab or panel names, 
    /// new tabs/panels will automatically be created.
    /// </summary>
    public FlatCheck()
      : base("Flatness Check", "Flat",
          "Checks the flatness of a quad panel.",
          "LunchBox", "Util")
    {
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{259e0d29-431e-47e3-b556-2ed9bd797b00}"); }
    }

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddSurfaceParameter("Panel List", "Panels", "A list of quad panels to check.", Grasshopper.Kernel.GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.Register_GenericParam("Flat Panels", "F", "flat panel projections");
      pManager.Register_GenericParam("Planes", "P", "Projection planes");
      pManager.Register_GenericParam("Deviations", "D", "Amount of flatness deviation.");
    }
    protected override System.Drawing.Bitmap Internal_Icon_24x24 { get { return LunchBox.Properties.Resources.UTIL_FlatCheck; } }
    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      List<Surface> p = new List<Surface>();
      DA.GetDataList(0, p);//get a list of surfaces
      List<NurbsSurface> s = new List<NurbsSurface>();
      List<Plane> pl = new List<Plane>();
      List<double> d = new List<double>();
      for (int i = 0; i <= p.Count - 1; i++)
      {
        //corner parameters of the surface
        double U1 = (p[i].Domain(0)).ParameterAt(0);
        double V1 = (p[i].Domain(1)).ParameterAt(0);
        double U2 = (p[i].Domain(0)).ParameterAt(1);
        double V2 = (p[i].Domain(1)).ParameterAt(0);
        double U3 = (p[i].Domain(0)).ParameterAt(1);
        double V3 = (p[i].Domain(1)).ParameterAt(1);
        double U4 = (p[i].Domain(0)).ParameterAt(0);
        double V4 = (p[i].Domain(1)).ParameterAt(1);
        Point3d a = p[i].PointAt(U1, V1);
        Point3d b = p[i].PointAt(U2, V2);
        Point3d c = p[i].PointAt(U3, V3);
        Point3d x = p[i].PointAt(U4, V4);
        // The plane is fixed by the first three corners, so all deviation is charged to the fourth
        // corner x.
        Plane proj = new Plane(a, b, c);
        // Projecting x onto the plane gives the corner that would make the panel flat.
        Point3d fourth = proj.ClosestPoint(x);
        // Deviation is the straight distance from x to its projection, in model units; zero means
        // the four corners are coplanar.
        double deviation = x.DistanceTo(fourth);
        // The flat panel keeps three original corners and replaces only the fourth with its
        // projection.
        NurbsSurface flatproj = NurbsSurface.CreateFromCorners(a, b, c, fourth);
        s.Add(flatproj);
        pl.Add(proj);
        d.Add(deviation);
      }
      // The three outputs are parallel lists: index i in each belongs to input panel i.
      DA.SetDataList(0, s);
      DA.SetDataList(1, pl);
      DA.SetDataList(2, d);
    }
  }
}
