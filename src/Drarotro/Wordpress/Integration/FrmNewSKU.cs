/*
 * A window that builds an ERP article from three trimmed text boxes and saves it through the
 * engine handed to the constructor, writing each outcome as a timed line in the read-only log box.
 * The constructor must call InitializeComponent before it sets LblVersao, because the controls are
 * only created there.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Interop.ErpBS900;
using Interop.GcpBE900;
using Interop.StdPlatBS900;

namespace Drarotro.Wordpress.Integration
{
    /// <summary>
    /// "Criação de Produtos": creates an ERP article from its code, description and barcode.
    /// </summary>
    public class FrmNewSKU : Form
    {
        private ErpBS Motor;
        private StdBSInterfPub Plataforma;

        private Label lblArtigo;
        private TextBox TxtArtigo;
        private Label lblDescricao;
        private TextBox TxtDescricao;
        private Label lblCodBarras;
        private TextBox TxtCodBarras;
        private Button BtnCriar;
        private Label lblLog;
        private TextBox TxtLog;
        private Label LblVersao;

        /// <summary>
        /// Both refs are only read and copied into fields; the caller's variables are never
        /// reassigned.
        /// </summary>
        public FrmNewSKU(ref ErpBS MotorERP, ref StdBSInterfPub PlataformaERP)
        {
            InitializeComponent();
            Motor = MotorERP;
            Plataforma = PlataformaERP;
            Version versao = Assembly.GetExecutingAssembly().GetName().Version;
            LblVersao.Text = string.Format(" - Ver.: {0} -  ", versao.Major + "." + versao.Minor + "." + versao.Build);
        }

        private void DaLog(string Texto)
        {
            // Each entry starts with a line break, so the first entry in an empty box is preceded
            // by a blank line.
            TxtLog.Text = TxtLog.Text + Environment.NewLine + DateTime.Now.ToShortTimeString() + " - " + Texto;
            TxtLog.SelectionStart = TxtLog.TextLength;
        }

        private void BtnCriar_Click(object sender, EventArgs e)
        {
            GcpBEArtigo artigo = new GcpBEArtigo();
            artigo.set_Artigo(TxtArtigo.Text.Trim());
            artigo.set_Descricao(TxtDescricao.Text.Trim());
            artigo.set_CodBarras(TxtCodBarras.Text.Trim());
            try
            {
                Motor.Comercial.Artigos.Actualiza(artigo);
                DaLog("Artigo criado com sucesso: '" + artigo.get_Artigo() + "' - EAN: '" + artigo.get_CodBarras() + "'");
            }
            catch (Exception ex)
            {
                // The exception's text goes through Common.TrataErro, which keeps the message of a
                // shop-style error body found inside it, or else the whole text.
                DaLog("O artigo '" + TxtArtigo.Text.Trim() + "' não foi criado - " + Common.TrataErro(ex.Message));
            }
        }

        private void InitializeComponent()
        {
            lblArtigo = new Label { Text = "Artigo", Location = new Point(12, 15), AutoSize = true };
            TxtArtigo = new TextBox { Name = "TxtArtigo", Location = new Point(110, 12), Size = new Size(160, 20) };
            lblDescricao = new Label { Text = "Descrição", Location = new Point(12, 41), AutoSize = true };
            TxtDescricao = new TextBox { Name = "TxtDescricao", Location = new Point(110, 38), Size = new Size(360, 20) };
            lblCodBarras = new Label { Text = "Código de Barras", Location = new Point(12, 67), AutoSize = true };
            TxtCodBarras = new TextBox { Name = "TxtCodBarras", Location = new Point(110, 64), Size = new Size(160, 20) };
            BtnCriar = new Button { Name = "BtnCriar", Text = "Criar Artigo", Location = new Point(350, 90), Size = new Size(120, 26) };
            BtnCriar.Click += new EventHandler(BtnCriar_Click);
            lblLog = new Label { Text = "Log", Location = new Point(12, 122), AutoSize = true };
            TxtLog = new TextBox { Name = "TxtLog", Location = new Point(12, 140), Size = new Size(458, 160), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            LblVersao = new Label { Name = "LblVersao", Location = new Point(12, 308), AutoSize = true };

            ClientSize = new Size(484, 330);
            Controls.AddRange(new Control[] { lblArtigo, TxtArtigo, lblDescricao, TxtDescricao, lblCodBarras, TxtCodBarras, BtnCriar, lblLog, TxtLog, LblVersao });
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "FrmNewSKU";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Melribex - Criação de Produtos";
        }
    }
}
