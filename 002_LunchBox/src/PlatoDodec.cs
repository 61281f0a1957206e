/*
 * Builds a dodecahedron Brep whose vertices all lie on a sphere of the given radius, centred on
 * the given plane's origin. SolveInstance samples two points on each face of a unit cube centred
 * on that origin and pushes them radially onto the sphere, giving twelve points. It treats twenty
 * fixed triples of those points as triangles and projects each triangle's area centroid onto the
 * same sphere, giving twenty vertices. Twelve fixed five-vertex loops over those vertices become
 * planar faces, which are joined one by one into a single Brep and sent to the only output. Every
 * index table is hard-coded, so the fill order of Pts and Pn must not change.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace LunchBox
{
    /// <summary>
    /// The component keeps no fields. Every solve rebuilds the whole solid from the two inputs.
    /// </summary>
    public class PlatoDodec : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PlatoDodec class.
        /// </summary>
        public PlatoDodec()
          : base("Platonic Dodecahedron", "PlatoDodec", "Create a dodecahedron.", "LunchBox", "Form")
        {
        }

        /// <summary>
        /// Secondary exposure puts the component in the second group of the LunchBox Form panel
        /// instead of the first.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{a9d8bc14-3bbf-4030-993f-d98820e1561f}");

        protected override System.Drawing.Bitmap Internal_Icon_24x24 => Properties.Resources.MATH_PlatoDodec;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The default plane is centred at the world origin with a +Z normal. This Plane
            // constructor derives the in-plane X and Y axes from the normal alone.
            Plane defaultOrient = new Plane(new Point3d(0.0, 0.0, 0.0),
                new Vector3d(0.0, 0.0, 1.0));
            // SolveInstance reads inputs by index, so the plane must stay at index 0 and the
            // radius at index 1.
            pManager.AddPlaneParameter("Plane", "Pln", "Orientation plane.", GH_ParamAccess.item, defaultOrient);
            // Every vertex is projected onto a sphere of this radius, so it is the distance from
            // the plane origin to each corner of the solid. The default of 10 is the value used in
            // the worked numbers below.
            pManager.AddNumberParameter("Radius", "Rad", "Spherical radius.", GH_ParamAccess.item, 10.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The single generic output at index 0 receives the joined Brep set at the end of
            // SolveInstance.
            pManager.Register_GenericParam("Platonic Solid", "Plato", "The platonic solid");
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The boolean results of GetData are not checked, so a missing input leaves these
            // starting values in place. In that case a default Plane and a zero radius flow into
            // the sphere.
            Plane orient = new Plane();
            double r = 0;
            DA.GetData(0, ref orient);
            DA.GetData(1, ref r);

            //Radial sample
            double rt = 0.19099;

            //Domain Interval
            Interval I1 = new Interval(-0.5, 0.5);

            //Sphere
            Sphere ball = new Sphere(orient.Origin, r);

            //Box
            Box box = new Box(orient, I1, I1, I1);

            //Interval
            Interval I2 = new Interval(0.0, 1.0);
            // The cube always has edge length 1 whatever the radius, because only the directions
            // of the sampled points from the centre matter. Sphere.ClosestPoint moves each point
            // along the ray from the sphere centre out to the requested radius.
            Interval I3 = new Interval(0.0, 1.0);

            //Corners
            Point3d[] crns = box.GetCorners();

            //Faces
            List<Surface> Faces = new List<Surface>();

            //Points list
            List<Point3d> Pts = new List<Point3d>();

            //Surfaces
            Faces.Add(NurbsSurface.CreateFromCorners(crns[0], crns[1], crns[5], crns[4]));
            // The first four faces each join two neighbouring corners from 0–3 with their partners
            // four indices higher. The last two faces are the loops 0–3 and 4–7. Face k later
            // yields Pts[2k] and Pts[2k+1].
            Faces.Add(NurbsSurface.CreateFromCorners(crns[1], crns[2], crns[6], crns[5]));
            Faces.Add(NurbsSurface.CreateFromCorners(crns[2], crns[3], crns[7], crns[6]));
            Faces.Add(NurbsSurface.CreateFromCorners(crns[3], crns[0], crns[4], crns[7]));
            Faces.Add(NurbsSurface.CreateFromCorners(crns[0], crns[1], crns[2], crns[3]));
            Faces.Add(NurbsSurface.CreateFromCorners(crns[4], crns[5], crns[6], crns[7]));

            //counter
            int i = 0;
            // The counter i follows the order of Faces, so the branch taken depends only on a
            // face's position in that list.
            foreach (Surface P in Faces)
            {
                // Both domains are reset to 0..1 so that rt, 1 - rt and 0.5 passed to PointAt act
                // directly as fractions across the face.
                P.SetDomain(0, I2);
                P.SetDomain(1, I3);

                // Faces 0 and 2 take this branch. They sample along u at fractions rt and 1 - rt,
                // with v held at the middle.
                if (i % 2 == 0 && i < 4)
                {
                    // With the default plane and radius, the sample lies on the face at -0.5 +
                    // 0.19099 = -0.30901 along the edge, 0 across it and ±0.5 on the face's fixed
                    // axis. That is about 0.58779 from the centre, so ClosestPoint scales it by
                    // about 17.013 to coordinates of roughly 5.257 and 8.507 in size.
                    Pts.Add(ball.ClosestPoint(P.PointAt(rt, 0.5)));
                    Pts.Add(ball.ClosestPoint(P.PointAt(1 - rt, 0.5)));
                }
                else if (i % 1 == 0 && i < 4)
                {
                    // Faces 1 and 3 reach this branch, since i % 1 is zero for every integer. They
                    // sample along v at fractions rt and 1 - rt, with u held at the middle.
                    Pts.Add(ball.ClosestPoint(P.PointAt(0.5, rt)));
                    Pts.Add(ball.ClosestPoint(P.PointAt(0.5, 1 - rt)));
                }
                else if (i >= 4)
                {
                    // Faces 4 and 5 sample along v in the same way as the branch above.
                    Pts.Add(ball.ClosestPoint(P.PointAt(0.5, rt)));
                    Pts.Add(ball.ClosestPoint(P.PointAt(0.5, 1 - rt)));
                }
                // After six faces Pts holds exactly twelve points, two per face, and every later
                // index into Pts relies on that count and order.
                i += 1;
            }

            //Vertices
            List<Point3d> Pn = new List<Point3d>();

            //list
            List<Point3d> pList = new List<Point3d>();

            //commands
            pList.Add(Pts[0]);

            // This triangle uses Pts[0] and Pts[1] from face 0 and Pts[10] from face 5. Each of
            // the twelve points appears in exactly five of the twenty triangles built below.
            pList.Add(Pts[1]);

            pList.Add(Pts[10]);

            pList.Add(Pts[0]);

            // Degree 1 makes the interpolated curve a polyline through the points in order.
            // Repeating the first point closes the triangle, so AreaMassProperties has an enclosed
            // area to measure.
            Curve crv = Curve.CreateInterpolatedCurve(pList, 1);

            //mass
            AreaMassProperties ctr = AreaMassProperties.Compute(crv);

            //point
            Pn.Add(ball.ClosestPoint(ctr.Centroid));

            //list
            List<Point3d> pList01 = new List<Point3d>();

            //commands
            pList01.Add(Pts[1]);

            pList01.Add(Pts[3]);

            pList01.Add(Pts[10]);

            pList01.Add(Pts[1]);

            // The centroid of a triangle whose corners lie on the sphere falls inside it, so
            // ClosestPoint pushes it back out along its ray from the centre. Each block appends
            // one vertex, so Pn[k] comes from the k-th triangle block.
            Curve crv01 = Curve.CreateInterpolatedCurve(pList01, 1);

            //mass
            AreaMassProperties ctr01 = AreaMassProperties.Compute(crv01);

            //point
            Pn.Add(ball.ClosestPoint(ctr01.Centroid));

            //list
            List<Point3d> pList02 = new List<Point3d>();

            //commands
            pList02.Add(Pts[3]);

            pList02.Add(Pts[11]);

            pList02.Add(Pts[10]);

            pList02.Add(Pts[3]);

            // This triangle shares the edge Pts[3]–Pts[10] with the previous one, which places its
            // centroid vertex next to Pn[1] on the finished solid.
            Curve crv02 = Curve.CreateInterpolatedCurve(pList02, 1);

            //mass
            AreaMassProperties ctr02 = AreaMassProperties.Compute(crv02);

            //point
            Pn.Add(ball.ClosestPoint(ctr02.Centroid));

            //list
            List<Point3d> pList03 = new List<Point3d>();

            //commands
            pList03.Add(Pts[4]);

            pList03.Add(Pts[11]);

            pList03.Add(Pts[3]);

            pList03.Add(Pts[4]);

            Curve crv03 = Curve.CreateInterpolatedCurve(pList03, 1);

            //mass
            AreaMassProperties ctr03 = AreaMassProperties.Compute(crv03);

            //point
            Pn.Add(ball.ClosestPoint(ctr03.Centroid));

            //list
            List<Point3d> pList04 = new List<Point3d>();

            //commands
            pList04.Add(Pts[4]);

            pList04.Add(Pts[5]);

            pList04.Add(Pts[11]);

            pList04.Add(Pts[4]);

            Curve crv04 = Curve.CreateInterpolatedCurve(pList04, 1);

            //mass
            AreaMassProperties ctr04 = AreaMassProperties.Compute(crv04);

            //point
            Pn.Add(ball.ClosestPoint(ctr04.Centroid));

            //list
            List<Point3d> pList05 = new List<Point3d>();

            //commands
            pList05.Add(Pts[5]);

            pList05.Add(Pts[7]);

            pList05.Add(Pts[11]);

            pList05.Add(Pts[5]);

            Curve crv05 = Curve.CreateInterpolatedCurve(pList05, 1);

            //mass
            AreaMassProperties ctr05 = AreaMassProperties.Compute(crv05);

            //point
            Pn.Add(ball.ClosestPoint(ctr05.Centroid));

            //list
            List<Point3d> pList06 = new List<Point3d>();

            //commands
            pList06.Add(Pts[7]);

            pList06.Add(Pts[10]);

            pList06.Add(Pts[11]);

            pList06.Add(Pts[7]);

            Curve crv06 = Curve.CreateInterpolatedCurve(pList06, 1);

            //mass
            AreaMassProperties ctr06 = AreaMassProperties.Compute(crv06);

            //point
            Pn.Add(ball.ClosestPoint(ctr06.Centroid));

            //list
            List<Point3d> pList07 = new List<Point3d>();

            //commands
            pList07.Add(Pts[0]);

            pList07.Add(Pts[10]);

            pList07.Add(Pts[7]);

            pList07.Add(Pts[0]);

            Curve crv07 = Curve.CreateInterpolatedCurve(pList07, 1);

            //mass
            AreaMassProperties ctr07 = AreaMassProperties.Compute(crv07);

            //point
            Pn.Add(ball.ClosestPoint(ctr07.Centroid));


            //list
            List<Point3d> pList08 = new List<Point3d>();

            //commands
            pList08.Add(Pts[0]);

            pList08.Add(Pts[8]);

            pList08.Add(Pts[1]);

            pList08.Add(Pts[0]);

            // AreaMassProperties.Compute is assumed to succeed here. If it returned no result,
            // reading Centroid would fail and the solve would stop.
            Curve crv08 = Curve.CreateInterpolatedCurve(pList08, 1);

            //mass
            AreaMassProperties ctr08 = AreaMassProperties.Compute(crv08);

            //point
            Pn.Add(ball.ClosestPoint(ctr08.Centroid));


            //list
            List<Point3d> pList09 = new List<Point3d>();

            //commands
            pList09.Add(Pts[1]);

            pList09.Add(Pts[8]);

            pList09.Add(Pts[2]);

            pList09.Add(Pts[1]);

            Curve crv09 = Curve.CreateInterpolatedCurve(pList09, 1);

            //mass
            AreaMassProperties ctr09 = AreaMassProperties.Compute(crv09);

            //point
            Pn.Add(ball.ClosestPoint(ctr09.Centroid));


            //list
            List<Point3d> pList10 = new List<Point3d>();

            //commands
            pList10.Add(Pts[2]);

            pList10.Add(Pts[8]);

            pList10.Add(Pts[9]);

            pList10.Add(Pts[2]);

            Curve crv10 = Curve.CreateInterpolatedCurve(pList10, 1);

            //mass
            AreaMassProperties ctr10 = AreaMassProperties.Compute(crv10);

            //point
            Pn.Add(ball.ClosestPoint(ctr10.Centroid));


            //list
            List<Point3d> pList11 = new List<Point3d>();

            //commands
            pList11.Add(Pts[4]);

            pList11.Add(Pts[2]);

            pList11.Add(Pts[9]);

            pList11.Add(Pts[4]);

            Curve crv11 = Curve.CreateInterpolatedCurve(pList11, 1);

            //mass
            AreaMassProperties ctr11 = AreaMassProperties.Compute(crv11);

            //point
            Pn.Add(ball.ClosestPoint(ctr11.Centroid));

            //list
            List<Point3d> pList12 = new List<Point3d>();

            //commands
            pList12.Add(Pts[4]);

            pList12.Add(Pts[9]);

            pList12.Add(Pts[5]);

            pList12.Add(Pts[4]);

            Curve crv12 = Curve.CreateInterpolatedCurve(pList12, 1);

            //mass
            AreaMassProperties ctr12 = AreaMassProperties.Compute(crv12);

            //point
            Pn.Add(ball.ClosestPoint(ctr12.Centroid));


            //list
            List<Point3d> pList13 = new List<Point3d>();

            //commands
            pList13.Add(Pts[5]);

            pList13.Add(Pts[9]);

            pList13.Add(Pts[6]);

            pList13.Add(Pts[5]);

            Curve crv13 = Curve.CreateInterpolatedCurve(pList13, 1);

            //mass
            AreaMassProperties ctr13 = AreaMassProperties.Compute(crv13);

            //point
            Pn.Add(ball.ClosestPoint(ctr13.Centroid));


            //list
            List<Point3d> pList14 = new List<Point3d>();

            //commands
            pList14.Add(Pts[6]);

            pList14.Add(Pts[9]);

            pList14.Add(Pts[8]);

            pList14.Add(Pts[6]);

            Curve crv14 = Curve.CreateInterpolatedCurve(pList14, 1);

            //mass
            AreaMassProperties ctr14 = AreaMassProperties.Compute(crv14);

            //point
            Pn.Add(ball.ClosestPoint(ctr14.Centroid));


            //list
            List<Point3d> pList15 = new List<Point3d>();

            //commands
            pList15.Add(Pts[0]);

            pList15.Add(Pts[6]);

            pList15.Add(Pts[8]);

            pList15.Add(Pts[0]);

            Curve crv15 = Curve.CreateInterpolatedCurve(pList15, 1);

            //mass
            AreaMassProperties ctr15 = AreaMassProperties.Compute(crv15);

            //point
            Pn.Add(ball.ClosestPoint(ctr15.Centroid));

            //list
            List<Point3d> pList16 = new List<Point3d>();

            //commands
            pList16.Add(Pts[1]);

            pList16.Add(Pts[2]);

            pList16.Add(Pts[3]);

            pList16.Add(Pts[1]);

            // Triangles 16 to 19 use only Pts[0] to Pts[7], the points sampled from the first four
            // faces.
            Curve crv16 = Curve.CreateInterpolatedCurve(pList16, 1);

            //mass
            AreaMassProperties ctr16 = AreaMassProperties.Compute(crv16);

            //point
            Pn.Add(ball.ClosestPoint(ctr16.Centroid));

            //list
            List<Point3d> pList17 = new List<Point3d>();

            //commands
            pList17.Add(Pts[3]);

            pList17.Add(Pts[2]);

            pList17.Add(Pts[4]);

            pList17.Add(Pts[3]);

            Curve crv17 = Curve.CreateInterpolatedCurve(pList17, 1);

            //mass
            AreaMassProperties ctr17 = AreaMassProperties.Compute(crv17);

            //point
            Pn.Add(ball.ClosestPoint(ctr17.Centroid));

            //list
            List<Point3d> pList18 = new List<Point3d>();

            //commands
            pList18.Add(Pts[5]);

            pList18.Add(Pts[6]);

            pList18.Add(Pts[7]);

            pList18.Add(Pts[5]);

            Curve crv18 = Curve.CreateInterpolatedCurve(pList18, 1);

            //mass
            AreaMassProperties ctr18 = AreaMassProperties.Compute(crv18);

            //point
            Pn.Add(ball.ClosestPoint(ctr18.Centroid));

            //list
            List<Point3d> pList19 = new List<Point3d>();

            //commands
            pList19.Add(Pts[7]);

            pList19.Add(Pts[6]);

            pList19.Add(Pts[0]);

            pList19.Add(Pts[7]);

            Curve crv19 = Curve.CreateInterpolatedCurve(pList19, 1);

            //mass
            AreaMassProperties ctr19 = AreaMassProperties.Compute(crv19);

            //point
            Pn.Add(ball.ClosestPoint(ctr19.Centroid));


            //List
            List<Point3d> pList20 = new List<Point3d>();

            //commands
            pList20.Add(Pn[0]);

            // These five vertices come from triangles 0, 1, 2, 6 and 7, which all contain Pts[10].
            // Neighbours in the list share a second point (Pts[1], Pts[3], Pts[11], Pts[7],
            // Pts[0]), so the loop walks once around Pts[10] in order.
            pList20.Add(Pn[1]);

            pList20.Add(Pn[2]);

            pList20.Add(Pn[6]);

            pList20.Add(Pn[7]);

            pList20.Add(Pn[0]);

            // The first vertex is repeated, so the degree-1 curve is a closed pentagon that
            // CreatePlanarBreps can fill.
            Curve crv20 = Curve.CreateInterpolatedCurve(pList20, 1);

            //shape
            Brep pShape = Brep.CreatePlanarBreps(crv20)[0];



            //List
            List<Point3d> pList21 = new List<Point3d>();

            //commands
            pList21.Add(Pn[1]);

            // This loop gathers the five triangles that contain Pts[3]: 1, 16, 17, 3 and 2.
            pList21.Add(Pn[16]);

            pList21.Add(Pn[17]);

            pList21.Add(Pn[3]);

            pList21.Add(Pn[2]);

            pList21.Add(Pn[1]);

            Curve crv21 = Curve.CreateInterpolatedCurve(pList21, 1);

            //shape
            Brep pShape01 = Brep.CreatePlanarBreps(crv21)[0];



            //List
            List<Point3d> pList22 = new List<Point3d>();

            //commands
            pList22.Add(Pn[4]);

            // The remaining loops gather the triangles around Pts[11], Pts[7], Pts[0], Pts[1],
            // Pts[2], Pts[4], Pts[5], Pts[6], Pts[8] and Pts[9] in turn. Every one of the twelve
            // points therefore yields exactly one face.
            pList22.Add(Pn[5]);

            pList22.Add(Pn[6]);

            pList22.Add(Pn[2]);

            pList22.Add(Pn[3]);

            pList22.Add(Pn[4]);

            Curve crv22 = Curve.CreateInterpolatedCurve(pList22, 1);

            //shape
            Brep pShape02 = Brep.CreatePlanarBreps(crv22)[0];


            //List
            List<Point3d> pList23 = new List<Point3d>();

            //commands
            pList23.Add(Pn[18]);

            pList23.Add(Pn[19]);

            pList23.Add(Pn[7]);

            pList23.Add(Pn[6]);

            pList23.Add(Pn[5]);

            pList23.Add(Pn[18]);

            // This face shares the vertices Pn[6] and Pn[7] with the first face and Pn[5] and
            // Pn[6] with the third, so adjacent faces meet along identical points.
            Curve crv23 = Curve.CreateInterpolatedCurve(pList23, 1);

            //shape
            Brep pShape03 = Brep.CreatePlanarBreps(crv23)[0];

            //List
            List<Point3d> pList24 = new List<Point3d>();

            //commands
            pList24.Add(Pn[15]);

            pList24.Add(Pn[8]);

            pList24.Add(Pn[0]);

            pList24.Add(Pn[7]);

            pList24.Add(Pn[19]);

            pList24.Add(Pn[15]);

            Curve crv24 = Curve.CreateInterpolatedCurve(pList24, 1);

            //shape
            Brep pShape04 = Brep.CreatePlanarBreps(crv24)[0];

            //List
            List<Point3d> pList25 = new List<Point3d>();

            //commands
            pList25.Add(Pn[8]);

            pList25.Add(Pn[9]);

            pList25.Add(Pn[16]);

            pList25.Add(Pn[1]);

            pList25.Add(Pn[0]);

            pList25.Add(Pn[8]);

            // Like every face here, this one is built from Pn values shared with its neighbours,
            // so matching edges end at exactly the same coordinates.
            Curve crv25 = Curve.CreateInterpolatedCurve(pList25, 1);

            //shape
            Brep pShape05 = Brep.CreatePlanarBreps(crv25)[0];


            //List
            List<Point3d> pList26 = new List<Point3d>();

            //commands
            pList26.Add(Pn[9]);

            pList26.Add(Pn[10]);

            pList26.Add(Pn[11]);

            pList26.Add(Pn[17]);

            pList26.Add(Pn[16]);

            pList26.Add(Pn[9]);

            Curve crv26 = Curve.CreateInterpolatedCurve(pList26, 1);

            //shape
            Brep pShape06 = Brep.CreatePlanarBreps(crv26)[0];


            //List
            List<Point3d> pList27 = new List<Point3d>();

            //commands
            pList27.Add(Pn[17]);

            pList27.Add(Pn[11]);

            pList27.Add(Pn[12]);

            pList27.Add(Pn[4]);

            pList27.Add(Pn[3]);

            pList27.Add(Pn[17]);

            Curve crv27 = Curve.CreateInterpolatedCurve(pList27, 1);

            //shape
            Brep pShape07 = Brep.CreatePlanarBreps(crv27)[0];

            //List
            List<Point3d> pList28 = new List<Point3d>();

            //commands
            pList28.Add(Pn[4]);

            pList28.Add(Pn[12]);

            pList28.Add(Pn[13]);

            pList28.Add(Pn[18]);

            pList28.Add(Pn[5]);

            pList28.Add(Pn[4]);

            Curve crv28 = Curve.CreateInterpolatedCurve(pList28, 1);

            //shape
            Brep pShape08 = Brep.CreatePlanarBreps(crv28)[0];


            //List
            List<Point3d> pList29 = new List<Point3d>();

            //commands
            pList29.Add(Pn[13]);

            pList29.Add(Pn[14]);

            pList29.Add(Pn[15]);

            pList29.Add(Pn[19]);

            pList29.Add(Pn[18]);

            pList29.Add(Pn[13]);

            // This loop around Pts[6] uses Pn[13], Pn[14], Pn[15], Pn[18] and Pn[19].
            Curve crv29 = Curve.CreateInterpolatedCurve(pList29, 1);

            //shape
            Brep pShape09 = Brep.CreatePlanarBreps(crv29)[0];

            //List
            List<Point3d> pList30 = new List<Point3d>();

            //commands
            pList30.Add(Pn[15]);

            pList30.Add(Pn[14]);

            pList30.Add(Pn[10]);

            pList30.Add(Pn[9]);

            pList30.Add(Pn[8]);

            pList30.Add(Pn[15]);

            Curve crv30 = Curve.CreateInterpolatedCurve(pList30, 1);

            //shape
            Brep pShape10 = Brep.CreatePlanarBreps(crv30)[0];


            //List
            List<Point3d> pList31 = new List<Point3d>();

            //commands
            pList31.Add(Pn[11]);

            pList31.Add(Pn[10]);

            pList31.Add(Pn[14]);

            pList31.Add(Pn[13]);

            pList31.Add(Pn[12]);

            pList31.Add(Pn[11]);

            // The last loop uses only Pn[10] to Pn[14], each of which already appears in faces
            // built before it.
            Curve crv31 = Curve.CreateInterpolatedCurve(pList31, 1);

            //shape
            Brep pShape11 = Brep.CreatePlanarBreps(crv31)[0];


            //Final polyhedra
            Brep pFinal = pShape;

            // Brep is a reference type, so pFinal and pShape are the same object, and Join grows
            // it in place. The join order matters: each face in this sequence shares at least one
            // edge with a face joined before it, starting with Pn[1]–Pn[2] between this face and
            // the first.
            pFinal.Join(pShape01, 0.001, false);

            // The 0.001 tolerance is in model units. Because shared edges come from identical Pn
            // values, they coincide exactly. The false argument asks Join not to compact the
            // result.
            pFinal.Join(pShape02, 0.001, false);

            pFinal.Join(pShape03, 0.001, false);

            pFinal.Join(pShape04, 0.001, false);

            pFinal.Join(pShape05, 0.001, false);

            // The boolean returned by each Join is not checked, so the solve continues whether or
            // not any edges were merged.
            pFinal.Join(pShape06, 0.001, false);

            pFinal.Join(pShape07, 0.001, false);

            pFinal.Join(pShape08, 0.001, false);

            pFinal.Join(pShape09, 0.001, false);

            pFinal.Join(pShape10, 0.001, false);

            // pShape11 meets faces 06, 07, 08, 09 and 10 along its five edges.
            pFinal.Join(pShape11, 0.001, false);

            // The single joined Brep goes to output 0, the generic parameter registered in
            // RegisterOutputParams.
            DA.SetData(0, pFinal);
        }
    }
}
