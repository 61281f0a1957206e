/*
 * Builds a closed polyhedron whose vertices lie on a sphere of the given radius, centred on the
 * input plane's origin. SolveInstance lays a unit cube on the plane and turns each of its six
 * faces into a surface with a 0..1 parameter domain. It samples points on those faces, spaced by
 * the truncation input, and pushes each point onto the sphere. It then stitches the points into
 * triangles and joins them into one Brep. A truncation below 1 gives twelve vertices and twenty
 * triangles, exactly 1 gives six face centres and eight triangles, and above 1 no output is set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;

namespace LunchBox
{
    public class PlatoIcosa : GH_Component
    {
        /// <summary>
        /// The base arguments are name, nickname, description, tab and panel, which place the
        /// component under the LunchBox tab in the Form panel.
        /// </summary>
        public PlatoIcosa() : base("Platonic Icosahedron", "PlatoIcosa", "Create a parametric icosahedron with a truncation parameter.", "LunchBox", "Form") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Grasshopper matches saved definitions to this component by this identifier, so changing
        /// it would stop existing files from finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{cb95ce32-70bd-4d98-8de8-80d73a4f78e4}");

        protected override System.Drawing.Bitmap Internal_Icon_24x24 => Properties.Resources.MATH_PlatoIcosa;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The default is world XY at the origin, so with nothing connected the solid is
            // centred on the world origin.
            pManager.AddPlaneParameter("Plane", "Pln", "Orientation plane.", GH_ParamAccess.item, new Plane(new Point3d(0, 0, 0), new Vector3d(0, 0, 1)));
            pManager.AddNumberParameter("Radius", "Rad", "Spherical radius.", GH_ParamAccess.item, 10);
            // With the default 0.38198, SolveInstance uses normal_trunc = 0.19099 and samples each
            // face at parameters 0.19099 and 0.80901.
            pManager.AddNumberParameter("Truncation", "Trunc", "The truncation parameter (a value between 0 and 1).", GH_ParamAccess.item, 0.38198);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // SolveInstance puts a single joined Brep here, or nothing when truncation is above 1.
            pManager.Register_GenericParam("Platonic Solid", "Plato", "The platonic solid");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane pln = new Plane();
            double rad = 0;
            double trunc = 0;
            DA.GetData(0, ref pln);
            DA.GetData(1, ref rad);
            DA.GetData(2, ref trunc);

            // Halving maps truncation 0..1 onto 0..0.5, the distance in face parameters from a
            // face edge to each sample. At 0.5 a face's two samples meet at its centre, which is
            // the case the second branch handles.
            double normal_trunc = trunc / 2;

            // The cube is unit size and centred on zero whatever the radius; projecting onto the
            // sphere later sets the final size.
            Interval snap = new Interval(-0.5, 0.5);
            // The sphere is used only to project sample points onto its surface.
            Sphere sp = new Sphere(pln.Origin, rad);
            Box bx = new Box(pln, snap, snap, snap);
            Interval first_param = new Interval(0, 1);
            Interval second_param = new Interval(0, 1);

            // Corners 0–3 lie on one side of the box and 4–7 on the opposite side, with corner i+4
            // across from corner i, as the quads below assume.
            Point3d[] corners = bx.GetCorners();

            List<Surface> srfs = new List<Surface> { };
            List<Point3d> pts = new List<Point3d> { };

            // There are six quads, one per cube face: four side faces spanning corners i, i+1 and
            // their partners across, then the face through 0–3 and the face through 4–7. The loops
            // below identify faces only by their position in this list.
            srfs.Add(NurbsSurface.CreateFromCorners(corners[0], corners[1], corners[5], corners[4]));
            srfs.Add(NurbsSurface.CreateFromCorners(corners[1], corners[2], corners[6], corners[5]));
            srfs.Add(NurbsSurface.CreateFromCorners(corners[2], corners[3], corners[7], corners[6]));
            srfs.Add(NurbsSurface.CreateFromCorners(corners[3], corners[0], corners[4], corners[7]));
            srfs.Add(NurbsSurface.CreateFromCorners(corners[0], corners[1], corners[2], corners[3]));
            srfs.Add(NurbsSurface.CreateFromCorners(corners[4], corners[5], corners[6], corners[7]));

            // This branch covers truncation below 1. When normal_trunc is above 0.5 neither branch
            // runs, and output 0 is left unset.
            if (normal_trunc < 0.5)
            {
                int d = 0;
                foreach (Surface sf in srfs)
                {
                    // Normalising both domains to 0..1 lets normal_trunc act as a fraction of the
                    // face width, whatever parameterisation CreateFromCorners produced.
                    sf.SetDomain(0, first_param);
                    sf.SetDomain(1, second_param);

                    // Faces 0 and 2 sample along their first parameter, at the middle of the
                    // second.
                    if (d % 2 == 0 && d < 4)
                    {
                        // ClosestPoint moves each sample radially from the origin onto the sphere
                        // of radius rad. Face d adds pts[2d] at normal_trunc and pts[2d+1] at 1 -
                        // normal_trunc. The triangle indices below depend on this ordering.
                        pts.Add(sp.ClosestPoint(sf.PointAt(normal_trunc, 0.5)));
                        pts.Add(sp.ClosestPoint(sf.PointAt(1 - normal_trunc, 0.5)));
                    }
                    else if (d % 1 == 0 && d < 4)
                    {
                        // The test d % 1 == 0 holds for every integer, so faces 1 and 3 land here
                        // and sample along the second parameter, at the middle of the first.
                        pts.Add(sp.ClosestPoint(sf.PointAt(0.5, normal_trunc)));
                        pts.Add(sp.ClosestPoint(sf.PointAt(0.5, 1 - normal_trunc)));
                    }
                    else if (d >= 4)
                    {
                        // Faces 4 and 5 sample the same way as faces 1 and 3.
                        pts.Add(sp.ClosestPoint(sf.PointAt(0.5, normal_trunc)));
                        pts.Add(sp.ClosestPoint(sf.PointAt(0.5, 1 - normal_trunc)));
                    }
                    // d is the face's position in srfs, which fixes which pts slots it fills.
                    d++;
                }

                // Each triangle lists three vertex indices with the first repeated, so the
                // degree-1 interpolated curve closes into a triangle. This one joins pts[0] and
                // pts[1] from face 0 with pts[10] from face 5.
                List<Point3d> srf_1_pts = new List<Point3d>
                {
                    pts[0],
                    pts[1],
                    pts[10],
                    pts[0]
                };
                Curve srf_1_curve = Curve.CreateInterpolatedCurve(srf_1_pts, 1);
                // CreatePlanarBreps fills the closed triangle as a planar face; only element 0 of
                // each result is used in the join.
                Brep[] srf_1 = Brep.CreatePlanarBreps(srf_1_curve);

                List<Point3d> srf_2_pts = new List<Point3d>
                {
                    pts[1],
                    pts[3],
                    pts[10],
                    pts[1]
                };
                Curve srf_2_curve = Curve.CreateInterpolatedCurve(srf_2_pts, 1);
                Brep[] srf_2 = Brep.CreatePlanarBreps(srf_2_curve);

                List<Point3d> srf_3_pts = new List<Point3d>
                {
                    pts[3],
                    pts[11],
                    pts[10],
                    pts[3]
                };
                Curve srf_3_curve = Curve.CreateInterpolatedCurve(srf_3_pts, 1);
                Brep[] srf_3 = Brep.CreatePlanarBreps(srf_3_curve);

                // Triangles 1–8 all share pts[10] or pts[11] from face 5, fanning around that
                // face's two vertices.
                List<Point3d> srf_4_pts = new List<Point3d>
                {
                    pts[4],
                    pts[11],
                    pts[3],
                    pts[4]
                };
                Curve srf_4_curve = Curve.CreateInterpolatedCurve(srf_4_pts, 1);
                Brep[] srf_4 = Brep.CreatePlanarBreps(srf_4_curve);

                List<Point3d> srf_5_pts = new List<Point3d>
                {
                    pts[4],
                    pts[5],
                    pts[11],
                    pts[4]
                };
                Curve srf_5_curve = Curve.CreateInterpolatedCurve(srf_5_pts, 1);
                Brep[] srf_5 = Brep.CreatePlanarBreps(srf_5_curve);


                List<Point3d> srf_6_pts = new List<Point3d>
                {
                    pts[5],
                    pts[7],
                    pts[11],
                    pts[5]
                };
                Curve srf_6_curve = Curve.CreateInterpolatedCurve(srf_6_pts, 1);
                Brep[] srf_6 = Brep.CreatePlanarBreps(srf_6_curve);

                List<Point3d> srf_7_pts = new List<Point3d>
                {
                    pts[7],
                    pts[10],
                    pts[11],
                    pts[7]
                };
                Curve srf_7_curve = Curve.CreateInterpolatedCurve(srf_7_pts, 1);
                Brep[] srf_7 = Brep.CreatePlanarBreps(srf_7_curve);

                List<Point3d> srf_8_pts = new List<Point3d>
                {
                    pts[0],
                    pts[10],
                    pts[7],
                    pts[0]
                };
                Curve srf_8_curve = Curve.CreateInterpolatedCurve(srf_8_pts, 1);
                Brep[] srf_8 = Brep.CreatePlanarBreps(srf_8_curve);

                // Triangles 9–16 mirror 1–8 on the opposite side, fanning around pts[8] and pts[9]
                // from face 4.
                List<Point3d> srf_9_pts = new List<Point3d>
                {
                    pts[0],
                    pts[8],
                    pts[1],
                    pts[0]
                };
                Curve srf_9_curve = Curve.CreateInterpolatedCurve(srf_9_pts, 1);
                Brep[] srf_9 = Brep.CreatePlanarBreps(srf_9_curve);

                List<Point3d> srf_10_pts = new List<Point3d>
                {
                    pts[1],
                    pts[8],
                    pts[2],
                    pts[1]
                };
                Curve srf_10_curve = Curve.CreateInterpolatedCurve(srf_10_pts, 1);
                Brep[] srf_10 = Brep.CreatePlanarBreps(srf_10_curve);

                List<Point3d> srf_11_pts = new List<Point3d>
                {
                    pts[2],
                    pts[8],
                    pts[9],
                    pts[2]
                };
                Curve srf_11_curve = Curve.CreateInterpolatedCurve(srf_11_pts, 1);
                Brep[] srf_11 = Brep.CreatePlanarBreps(srf_11_curve);


                List<Point3d> srf_12_pts = new List<Point3d>
                {
                    pts[4],
                    pts[2],
                    pts[9],
                    pts[4]
                };
                Curve srf_12_curve = Curve.CreateInterpolatedCurve(srf_12_pts, 1);
                Brep[] srf_12 = Brep.CreatePlanarBreps(srf_12_curve);

                List<Point3d> srf_13_pts = new List<Point3d>
                {
                    pts[4],
                    pts[9],
                    pts[5],
                    pts[4]
                };
                Curve srf_13_curve = Curve.CreateInterpolatedCurve(srf_13_pts, 1);
                Brep[] srf_13 = Brep.CreatePlanarBreps(srf_13_curve);

                List<Point3d> srf_14_pts = new List<Point3d>
                {
                    pts[5],
                    pts[9],
                    pts[6],
                    pts[5]
                };
                Curve srf_14_curve = Curve.CreateInterpolatedCurve(srf_14_pts, 1);
                Brep[] srf_14 = Brep.CreatePlanarBreps(srf_14_curve);

                List<Point3d> srf_15_pts = new List<Point3d>
                {
                    pts[6],
                    pts[9],
                    pts[8],
                    pts[6]
                };
                Curve srf_15_curve = Curve.CreateInterpolatedCurve(srf_15_pts, 1);
                Brep[] srf_15 = Brep.CreatePlanarBreps(srf_15_curve);

                List<Point3d> srf_16_pts = new List<Point3d>
                {
                    pts[0],
                    pts[6],
                    pts[8],
                    pts[0]
                };
                Curve srf_16_curve = Curve.CreateInterpolatedCurve(srf_16_pts, 1);
                Brep[] srf_16 = Brep.CreatePlanarBreps(srf_16_curve);

                // The last four triangles use only side-face points (pts[0]–pts[7]) and close the
                // gaps left between the two fans.
                List<Point3d> srf_17_pts = new List<Point3d>
                {
                    pts[1],
                    pts[2],
                    pts[3],
                    pts[1]
                };
                Curve srf_17_curve = Curve.CreateInterpolatedCurve(srf_17_pts, 1);
                Brep[] srf_17 = Brep.CreatePlanarBreps(srf_17_curve);

                List<Point3d> srf_18_pts = new List<Point3d>
                {
                    pts[3],
                    pts[2],
                    pts[4],
                    pts[3]
                };
                Curve srf_18_curve = Curve.CreateInterpolatedCurve(srf_18_pts, 1);
                Brep[] srf_18 = Brep.CreatePlanarBreps(srf_18_curve);

                List<Point3d> srf_19_pts = new List<Point3d>
                {
                    pts[5],
                    pts[6],
                    pts[7],
                    pts[5]
                };
                Curve srf_19_curve = Curve.CreateInterpolatedCurve(srf_19_pts, 1);
                Brep[] srf_19 = Brep.CreatePlanarBreps(srf_19_curve);

                List<Point3d> srf_20_pts = new List<Point3d>
                {
                    pts[7],
                    pts[6],
                    pts[0],
                    pts[7]
                };
                Curve srf_20_curve = Curve.CreateInterpolatedCurve(srf_20_pts, 1);
                Brep[] srf_20 = Brep.CreatePlanarBreps(srf_20_curve);

                // The first triangle's Brep absorbs the other nineteen in place with a 0.001
                // tolerance, merging the edges that neighbouring triangles share. The boolean
                // results of Join are not read.
                Brep jn = srf_1[0];
                jn.Join(srf_2[0], 0.001, false);
                jn.Join(srf_3[0], 0.001, false);
                jn.Join(srf_4[0], 0.001, false);
                jn.Join(srf_5[0], 0.001, false);
                jn.Join(srf_6[0], 0.001, false);
                jn.Join(srf_7[0], 0.001, false);
                jn.Join(srf_8[0], 0.001, false);
                jn.Join(srf_9[0], 0.001, false);
                jn.Join(srf_10[0], 0.001, false);
                jn.Join(srf_11[0], 0.001, false);
                jn.Join(srf_12[0], 0.001, false);
                jn.Join(srf_13[0], 0.001, false);
                jn.Join(srf_14[0], 0.001, false);
                jn.Join(srf_15[0], 0.001, false);
                jn.Join(srf_16[0], 0.001, false);
                jn.Join(srf_17[0], 0.001, false);
                jn.Join(srf_18[0], 0.001, false);
                jn.Join(srf_19[0], 0.001, false);
                jn.Join(srf_20[0], 0.001, false);

                // The joined icosahedral Brep is the single output value.
                DA.SetData(0, jn);
            }

            else if (normal_trunc == 0.5)
            {
                // This branch runs for truncation exactly 1 and samples only the face centre,
                // giving six points. pts[0]–pts[3] come from the side faces, pts[4] from the face
                // through corners 0–3 and pts[5] from the face through 4–7.
                foreach (Surface sf in srfs)
                {
                    sf.SetDomain(0, first_param);
                    sf.SetDomain(1, second_param);
                    pts.Add(sp.ClosestPoint(sf.PointAt(0.5, 0.5)));
                }
                // Each triangle is a four-corner surface whose last corner repeats the first. The
                // first four fan the side points around pts[5] and the next four around pts[4],
                // giving an eight-faced solid.
                NurbsSurface srf_1 = NurbsSurface.CreateFromCorners(pts[0],pts[1],pts[5],pts[0]);
                NurbsSurface srf_2 = NurbsSurface.CreateFromCorners(pts[1], pts[2],pts[5],pts[1]);
                NurbsSurface srf_3 = NurbsSurface.CreateFromCorners(pts[2], pts[3],pts[5],pts[2]);
                NurbsSurface srf_4 = NurbsSurface.CreateFromCorners(pts[3], pts[0],pts[5],pts[3]);
                NurbsSurface srf_5 = NurbsSurface.CreateFromCorners(pts[0], pts[1], pts[4],pts[0]);
                NurbsSurface srf_6 = NurbsSurface.CreateFromCorners(pts[1], pts[2], pts[4],pts[1]);
                NurbsSurface srf_7 = NurbsSurface.CreateFromCorners(pts[2], pts[3], pts[4],pts[2]);
                NurbsSurface srf_8 = NurbsSurface.CreateFromCorners(pts[3], pts[0], pts[4],pts[3]);

                // The triangles are joined with the same tolerance and in-place approach as the
                // twelve-vertex branch.
                Brep jn = srf_1.ToBrep();
                jn.Join(srf_2.ToBrep(), 0.001, false);
                jn.Join(srf_3.ToBrep(), 0.001, false);
                jn.Join(srf_4.ToBrep(), 0.001, false);
                jn.Join(srf_5.ToBrep(), 0.001, false);
                jn.Join(srf_6.ToBrep(), 0.001, false);
                jn.Join(srf_7.ToBrep(), 0.001, false);
                jn.Join(srf_8.ToBrep(), 0.001, false);

                DA.SetData(0, jn);
            }
        }
    }
}
