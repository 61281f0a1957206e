using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace LunchBox
{
    /// <summary>
    /// Samples the saddle z = v²/b² − u²/a² over two ranges and fits a NURBS surface through the
    /// grid.
    /// </summary>
    public class Paraboloid : GH_Component
    {
        public Paraboloid()
          : base("Hyperbolic Paraboloid", "Paraboloid",
              "Create a parametric paraboloid surface.",
              "LunchBox", "Form")
        {
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{a16a3c53-7ae9-4bb0-a0c2-fcc67e0c432c}"); }
        }

        protected override System.Drawing.Bitmap Internal_Icon_24x24
        {
            get
            {
                return Properties.Resources.MATH_Paraboloid;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            //Domain
            Interval d1 = new Interval(-4, 4);
            Interval d2 = new Interval(-4, 4);

            //Input and Output
            pManager.AddIntegerParameter("U Divisions", "U", "Divisions in the surface U direction.", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("V Divisions", "V", "Divisions in the surface V direction.", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("R Parameter", "a", "a parameter for the form.", GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("R Parameter", "b", "a parameter for the form.", GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("Scale", "S", "Scale parameter for the form", GH_ParamAccess.item, 5);
            pManager.AddIntervalParameter("Domain 1", "D1", "Domain in the U direction", GH_ParamAccess.item, d1);
            pManager.AddIntervalParameter("Domain 2", "D2", "Domain in the V direction", GH_ParamAccess.item, d2);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Surface", "Srf", "The math surface.");
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            int divU = 0, divV = 0;
            double a = 0, b = 0, S = 0;
            Interval d1 = new Interval(), d2 = new Interval();

            //Retrieve inputs
            DA.GetData(0, ref divU);
            DA.GetData(1, ref divV);
            DA.GetData(2, ref a);
            DA.GetData(3, ref b);
            DA.GetData(4, ref S);
            DA.GetData(5, ref d1);
            DA.GetData(6, ref d2);

            //Math value declarations
            double x, y, z;

            //List<>
            List<Point3d> pts = new List<Point3d>();

            //Domains
            double u0 = d1.Min, u1 = d1.Max, v0 = d2.Min, v1 = d2.Max;
            // Steps span the range into divisions minus one gaps, so with the defaults of 100 and
            // -4..4 the step is 8/99. Fewer than 2 divisions or an empty domain give no step to
            // take, and z below divides by a and b.
            if (divU < 2 || divV < 2 || u1 == u0 || v1 == v0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "U and V need at least 2 divisions over domains longer than zero.");
                return;
            }
            if (a == 0 || b == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "a and b must not be zero.");
                return;
            }
            double uStep = Math.Abs(u1 - u0) / (divU - 1), vStep = Math.Abs(v1 - v0) / (divV - 1);

            //Predictor variables
            double cu = 0, cv = 0;

            //Core Math
            for (double u = u0; u <= u1 + uStep / 2; u += uStep)
            {
                // cv restarts for each row, so after the loop it holds the point count of one row.
                cv = 0;
                for (double v = v0; v <= v1 + vStep / 2; v += vStep)
                {
                    x = u;
                    y = v;
                    // z rises with v and falls with u, giving the saddle shape.
                    z = Math.Pow(v, 2)/ Math.Pow(b, 2) - Math.Pow(u, 2) / Math.Pow(a, 2);

                    Point3d pt = new Point3d(x * S, y * S, z * S);
                    pts.Add(pt);

                    cv += 1;
                }
                cu += 1;
            }

            //Outputs
            NurbsSurface nSurf = NurbsSurface.CreateFromPoints(pts, (int)Math.Round(cu), (int)Math.Round(cv), 2, 2);
            DA.SetData(0, nSurf);
        }
    }
}
