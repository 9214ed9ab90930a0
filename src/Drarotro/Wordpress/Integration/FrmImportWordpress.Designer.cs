namespace Drarotro.Wordpress.Integration
{
    partial class FrmImportWordpress
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte do Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmImportWordpress));
            this.BtnIntegrar = new System.Windows.Forms.Button();
            this.TxtLog = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ChkArtigos = new System.Windows.Forms.CheckBox();
            this.ChkClientes = new System.Windows.Forms.CheckBox();
            this.ChkEncomendas = new System.Windows.Forms.CheckBox();
            this.ChkFamilias = new System.Windows.Forms.CheckBox();
            this.ChkMarcas = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BtnAtivarMarcas = new System.Windows.Forms.Button();
            this.BtnAtivarFamilias = new System.Windows.Forms.Button();
            this.BtnAtivarArtigos = new System.Windows.Forms.Button();
            this.BtnLimparSync = new System.Windows.Forms.Button();
            this.chkLogCompleto = new System.Windows.Forms.CheckBox();
            this.Tabulador = new System.Windows.Forms.TabControl();
            this.tabArtigos = new System.Windows.Forms.TabPage();
            this.LstArtigos = new System.Windows.Forms.DataGridView();
            this.ArtigoArtigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoDescricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoFamilia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoSubFamilia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoMarca = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoPVP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtigoPVPPromo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabFamilias = new System.Windows.Forms.TabPage();
            this.LstFamilias = new System.Windows.Forms.DataGridView();
            this.Familia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Descricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabSubFamilias = new System.Windows.Forms.TabPage();
            this.LstSubFamilias = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubFamilia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubFamiliaDescricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabMarcas = new System.Windows.Forms.TabPage();
            this.LstMarcas = new System.Windows.Forms.DataGridView();
            this.Marca = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MarcaDescricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabClientes = new System.Windows.Forms.TabPage();
            this.LstClientes = new System.Windows.Forms.DataGridView();
            this.ClienteCliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClienteNome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClienteMorada = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabEncomendas = new System.Windows.Forms.TabPage();
            this.LstEncomendas = new System.Windows.Forms.DataGridView();
            this.EncDoc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EncData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EncCliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.LblVersao = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.Tabulador.SuspendLayout();
            this.tabArtigos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstArtigos)).BeginInit();
            this.tabFamilias.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstFamilias)).BeginInit();
            this.tabSubFamilias.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstSubFamilias)).BeginInit();
            this.tabMarcas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstMarcas)).BeginInit();
            this.tabClientes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstClientes)).BeginInit();
            this.tabEncomendas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LstEncomendas)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // BtnIntegrar
            // 
            this.BtnIntegrar.Location = new System.Drawing.Point(7, 171);
            this.BtnIntegrar.Name = "BtnIntegrar";
            this.BtnIntegrar.Size = new System.Drawing.Size(179, 23);
            this.BtnIntegrar.TabIndex = 0;
            this.BtnIntegrar.Text = "Iniciar Integração";
            this.BtnIntegrar.UseVisualStyleBackColor = true;
            this.BtnIntegrar.Click += new System.EventHandler(this.BtnIntegrar_Click);
            // 
            // TxtLog
            // 
            this.TxtLog.Location = new System.Drawing.Point(219, 358);
            this.TxtLog.Multiline = true;
            this.TxtLog.Name = "TxtLog";
            this.TxtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtLog.Size = new System.Drawing.Size(1012, 270);
            this.TxtLog.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(222, 340);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Log";
            // 
            // ChkArtigos
            // 
            this.ChkArtigos.AutoSize = true;
            this.ChkArtigos.Checked = true;
            this.ChkArtigos.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkArtigos.Location = new System.Drawing.Point(7, 62);
            this.ChkArtigos.Name = "ChkArtigos";
            this.ChkArtigos.Size = new System.Drawing.Size(113, 17);
            this.ChkArtigos.TabIndex = 3;
            this.ChkArtigos.Text = "Sincronizar Artigos";
            this.ChkArtigos.UseVisualStyleBackColor = true;
            this.ChkArtigos.CheckedChanged += new System.EventHandler(this.ChkArtigos_CheckedChanged);
            // 
            // ChkClientes
            // 
            this.ChkClientes.AutoSize = true;
            this.ChkClientes.Checked = true;
            this.ChkClientes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkClientes.Location = new System.Drawing.Point(7, 125);
            this.ChkClientes.Name = "ChkClientes";
            this.ChkClientes.Size = new System.Drawing.Size(118, 17);
            this.ChkClientes.TabIndex = 4;
            this.ChkClientes.Text = "Sincronizar Clientes";
            this.ChkClientes.UseVisualStyleBackColor = true;
            // 
            // ChkEncomendas
            // 
            this.ChkEncomendas.AutoSize = true;
            this.ChkEncomendas.Checked = true;
            this.ChkEncomendas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkEncomendas.Location = new System.Drawing.Point(7, 146);
            this.ChkEncomendas.Name = "ChkEncomendas";
            this.ChkEncomendas.Size = new System.Drawing.Size(143, 17);
            this.ChkEncomendas.TabIndex = 5;
            this.ChkEncomendas.Text = "Sincronizar Encomendas";
            this.ChkEncomendas.UseVisualStyleBackColor = true;
            // 
            // ChkFamilias
            // 
            this.ChkFamilias.AutoSize = true;
            this.ChkFamilias.Checked = true;
            this.ChkFamilias.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkFamilias.Location = new System.Drawing.Point(7, 83);
            this.ChkFamilias.Name = "ChkFamilias";
            this.ChkFamilias.Size = new System.Drawing.Size(176, 17);
            this.ChkFamilias.TabIndex = 7;
            this.ChkFamilias.Text = "Sincronizar Familias/Subfamilias";
            this.ChkFamilias.UseVisualStyleBackColor = true;
            // 
            // ChkMarcas
            // 
            this.ChkMarcas.AutoSize = true;
            this.ChkMarcas.Checked = true;
            this.ChkMarcas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkMarcas.Location = new System.Drawing.Point(7, 104);
            this.ChkMarcas.Name = "ChkMarcas";
            this.ChkMarcas.Size = new System.Drawing.Size(116, 17);
            this.ChkMarcas.TabIndex = 8;
            this.ChkMarcas.Text = "Sincronizar Marcas";
            this.ChkMarcas.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BtnAtivarMarcas);
            this.groupBox1.Controls.Add(this.BtnAtivarFamilias);
            this.groupBox1.Controls.Add(this.BtnAtivarArtigos);
            this.groupBox1.Location = new System.Drawing.Point(7, 204);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(174, 111);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ativar";
            // 
            // BtnAtivarMarcas
            // 
            this.BtnAtivarMarcas.Location = new System.Drawing.Point(6, 78);
            this.BtnAtivarMarcas.Name = "BtnAtivarMarcas";
            this.BtnAtivarMarcas.Size = new System.Drawing.Size(102, 23);
            this.BtnAtivarMarcas.TabIndex = 2;
            this.BtnAtivarMarcas.Text = "Marcas";
            this.BtnAtivarMarcas.UseVisualStyleBackColor = true;
            this.BtnAtivarMarcas.Click += new System.EventHandler(this.BtnAtivarMarcas_Click);
            // 
            // BtnAtivarFamilias
            // 
            this.BtnAtivarFamilias.Location = new System.Drawing.Point(6, 49);
            this.BtnAtivarFamilias.Name = "BtnAtivarFamilias";
            this.BtnAtivarFamilias.Size = new System.Drawing.Size(119, 23);
            this.BtnAtivarFamilias.TabIndex = 1;
            this.BtnAtivarFamilias.Text = "Familias/Subfamilias";
            this.BtnAtivarFamilias.UseVisualStyleBackColor = true;
            this.BtnAtivarFamilias.Click += new System.EventHandler(this.BtnAtivarFamilias_Click);
            // 
            // BtnAtivarArtigos
            // 
            this.BtnAtivarArtigos.Location = new System.Drawing.Point(6, 20);
            this.BtnAtivarArtigos.Name = "BtnAtivarArtigos";
            this.BtnAtivarArtigos.Size = new System.Drawing.Size(75, 23);
            this.BtnAtivarArtigos.TabIndex = 0;
            this.BtnAtivarArtigos.Text = "Artigos";
            this.BtnAtivarArtigos.UseVisualStyleBackColor = true;
            this.BtnAtivarArtigos.Click += new System.EventHandler(this.BtnAtivarArtigos_Click);
            // 
            // BtnLimparSync
            // 
            this.BtnLimparSync.Location = new System.Drawing.Point(7, 600);
            this.BtnLimparSync.Name = "BtnLimparSync";
            this.BtnLimparSync.Size = new System.Drawing.Size(206, 28);
            this.BtnLimparSync.TabIndex = 11;
            this.BtnLimparSync.Text = "Limpar Todos os dados Sincronizados";
            this.BtnLimparSync.UseVisualStyleBackColor = true;
            this.BtnLimparSync.Click += new System.EventHandler(this.BtnLimparSync_Click);
            // 
            // chkLogCompleto
            // 
            this.chkLogCompleto.AutoSize = true;
            this.chkLogCompleto.Checked = true;
            this.chkLogCompleto.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLogCompleto.Location = new System.Drawing.Point(1140, 338);
            this.chkLogCompleto.Name = "chkLogCompleto";
            this.chkLogCompleto.Size = new System.Drawing.Size(91, 17);
            this.chkLogCompleto.TabIndex = 12;
            this.chkLogCompleto.Text = "Log Completo";
            this.chkLogCompleto.UseVisualStyleBackColor = true;
            // 
            // Tabulador
            // 
            this.Tabulador.Controls.Add(this.tabArtigos);
            this.Tabulador.Controls.Add(this.tabFamilias);
            this.Tabulador.Controls.Add(this.tabSubFamilias);
            this.Tabulador.Controls.Add(this.tabMarcas);
            this.Tabulador.Controls.Add(this.tabClientes);
            this.Tabulador.Controls.Add(this.tabEncomendas);
            this.Tabulador.Location = new System.Drawing.Point(215, 26);
            this.Tabulador.Name = "Tabulador";
            this.Tabulador.SelectedIndex = 0;
            this.Tabulador.Size = new System.Drawing.Size(1016, 306);
            this.Tabulador.TabIndex = 13;
            this.Tabulador.SelectedIndexChanged += new System.EventHandler(this.Tabulador_SelectedIndexChanged);
            // 
            // tabArtigos
            // 
            this.tabArtigos.Controls.Add(this.LstArtigos);
            this.tabArtigos.Location = new System.Drawing.Point(4, 22);
            this.tabArtigos.Name = "tabArtigos";
            this.tabArtigos.Padding = new System.Windows.Forms.Padding(3);
            this.tabArtigos.Size = new System.Drawing.Size(1008, 280);
            this.tabArtigos.TabIndex = 0;
            this.tabArtigos.Text = "Artigos";
            this.tabArtigos.UseVisualStyleBackColor = true;
            // 
            // LstArtigos
            // 
            this.LstArtigos.AllowUserToAddRows = false;
            this.LstArtigos.AllowUserToDeleteRows = false;
            this.LstArtigos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstArtigos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ArtigoArtigo,
            this.ArtigoDescricao,
            this.ArtigoFamilia,
            this.ArtigoSubFamilia,
            this.ArtigoMarca,
            this.ArtigoPVP,
            this.ArtigoPVPPromo});
            this.LstArtigos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstArtigos.Location = new System.Drawing.Point(3, 3);
            this.LstArtigos.Name = "LstArtigos";
            this.LstArtigos.Size = new System.Drawing.Size(1002, 274);
            this.LstArtigos.TabIndex = 0;
            // 
            // ArtigoArtigo
            // 
            this.ArtigoArtigo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoArtigo.HeaderText = "Artigo";
            this.ArtigoArtigo.Name = "ArtigoArtigo";
            this.ArtigoArtigo.Width = 59;
            // 
            // ArtigoDescricao
            // 
            this.ArtigoDescricao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoDescricao.HeaderText = "Descição";
            this.ArtigoDescricao.Name = "ArtigoDescricao";
            this.ArtigoDescricao.Width = 77;
            // 
            // ArtigoFamilia
            // 
            this.ArtigoFamilia.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoFamilia.HeaderText = "Família";
            this.ArtigoFamilia.Name = "ArtigoFamilia";
            this.ArtigoFamilia.Width = 66;
            // 
            // ArtigoSubFamilia
            // 
            this.ArtigoSubFamilia.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoSubFamilia.HeaderText = "SubFamília";
            this.ArtigoSubFamilia.Name = "ArtigoSubFamilia";
            this.ArtigoSubFamilia.Width = 85;
            // 
            // ArtigoMarca
            // 
            this.ArtigoMarca.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoMarca.HeaderText = "Marca";
            this.ArtigoMarca.Name = "ArtigoMarca";
            this.ArtigoMarca.Width = 62;
            // 
            // ArtigoPVP
            // 
            this.ArtigoPVP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoPVP.HeaderText = "PVP";
            this.ArtigoPVP.Name = "ArtigoPVP";
            this.ArtigoPVP.Width = 53;
            // 
            // ArtigoPVPPromo
            // 
            this.ArtigoPVPPromo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ArtigoPVPPromo.HeaderText = "PVPPromo";
            this.ArtigoPVPPromo.Name = "ArtigoPVPPromo";
            this.ArtigoPVPPromo.Width = 83;
            // 
            // tabFamilias
            // 
            this.tabFamilias.Controls.Add(this.LstFamilias);
            this.tabFamilias.Location = new System.Drawing.Point(4, 22);
            this.tabFamilias.Name = "tabFamilias";
            this.tabFamilias.Padding = new System.Windows.Forms.Padding(3);
            this.tabFamilias.Size = new System.Drawing.Size(1008, 280);
            this.tabFamilias.TabIndex = 1;
            this.tabFamilias.Text = "Famílias";
            this.tabFamilias.UseVisualStyleBackColor = true;
            // 
            // LstFamilias
            // 
            this.LstFamilias.AllowUserToAddRows = false;
            this.LstFamilias.AllowUserToDeleteRows = false;
            this.LstFamilias.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstFamilias.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Familia,
            this.Descricao});
            this.LstFamilias.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstFamilias.Location = new System.Drawing.Point(3, 3);
            this.LstFamilias.Name = "LstFamilias";
            this.LstFamilias.Size = new System.Drawing.Size(1002, 274);
            this.LstFamilias.TabIndex = 1;
            // 
            // Familia
            // 
            this.Familia.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Familia.HeaderText = "Família";
            this.Familia.Name = "Familia";
            this.Familia.Width = 66;
            // 
            // Descricao
            // 
            this.Descricao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Descricao.HeaderText = "Descrição";
            this.Descricao.Name = "Descricao";
            this.Descricao.Width = 80;
            // 
            // tabSubFamilias
            // 
            this.tabSubFamilias.Controls.Add(this.LstSubFamilias);
            this.tabSubFamilias.Location = new System.Drawing.Point(4, 22);
            this.tabSubFamilias.Name = "tabSubFamilias";
            this.tabSubFamilias.Size = new System.Drawing.Size(1008, 280);
            this.tabSubFamilias.TabIndex = 2;
            this.tabSubFamilias.Text = "SubFamílias";
            this.tabSubFamilias.UseVisualStyleBackColor = true;
            // 
            // LstSubFamilias
            // 
            this.LstSubFamilias.AllowUserToAddRows = false;
            this.LstSubFamilias.AllowUserToDeleteRows = false;
            this.LstSubFamilias.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstSubFamilias.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.SubFamilia,
            this.SubFamiliaDescricao});
            this.LstSubFamilias.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstSubFamilias.Location = new System.Drawing.Point(0, 0);
            this.LstSubFamilias.Name = "LstSubFamilias";
            this.LstSubFamilias.Size = new System.Drawing.Size(1008, 280);
            this.LstSubFamilias.TabIndex = 2;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.HeaderText = "Família";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 66;
            // 
            // SubFamilia
            // 
            this.SubFamilia.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SubFamilia.HeaderText = "SubFamília";
            this.SubFamilia.Name = "SubFamilia";
            this.SubFamilia.Width = 85;
            // 
            // SubFamiliaDescricao
            // 
            this.SubFamiliaDescricao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SubFamiliaDescricao.HeaderText = "Descrição";
            this.SubFamiliaDescricao.Name = "SubFamiliaDescricao";
            this.SubFamiliaDescricao.Width = 80;
            // 
            // tabMarcas
            // 
            this.tabMarcas.Controls.Add(this.LstMarcas);
            this.tabMarcas.Location = new System.Drawing.Point(4, 22);
            this.tabMarcas.Name = "tabMarcas";
            this.tabMarcas.Size = new System.Drawing.Size(1008, 280);
            this.tabMarcas.TabIndex = 3;
            this.tabMarcas.Text = "Marcas";
            this.tabMarcas.UseVisualStyleBackColor = true;
            // 
            // LstMarcas
            // 
            this.LstMarcas.AllowUserToAddRows = false;
            this.LstMarcas.AllowUserToDeleteRows = false;
            this.LstMarcas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstMarcas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Marca,
            this.MarcaDescricao});
            this.LstMarcas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstMarcas.Location = new System.Drawing.Point(0, 0);
            this.LstMarcas.Name = "LstMarcas";
            this.LstMarcas.Size = new System.Drawing.Size(1008, 280);
            this.LstMarcas.TabIndex = 2;
            // 
            // Marca
            // 
            this.Marca.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Marca.HeaderText = "Marca";
            this.Marca.Name = "Marca";
            this.Marca.Width = 62;
            // 
            // MarcaDescricao
            // 
            this.MarcaDescricao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.MarcaDescricao.HeaderText = "Descrição";
            this.MarcaDescricao.Name = "MarcaDescricao";
            this.MarcaDescricao.Width = 80;
            // 
            // tabClientes
            // 
            this.tabClientes.Controls.Add(this.LstClientes);
            this.tabClientes.Location = new System.Drawing.Point(4, 22);
            this.tabClientes.Name = "tabClientes";
            this.tabClientes.Size = new System.Drawing.Size(1008, 280);
            this.tabClientes.TabIndex = 4;
            this.tabClientes.Text = "Clientes";
            this.tabClientes.UseVisualStyleBackColor = true;
            // 
            // LstClientes
            // 
            this.LstClientes.AllowUserToAddRows = false;
            this.LstClientes.AllowUserToDeleteRows = false;
            this.LstClientes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstClientes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClienteCliente,
            this.ClienteNome,
            this.ClienteMorada});
            this.LstClientes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstClientes.Location = new System.Drawing.Point(0, 0);
            this.LstClientes.Name = "LstClientes";
            this.LstClientes.Size = new System.Drawing.Size(1008, 280);
            this.LstClientes.TabIndex = 1;
            // 
            // ClienteCliente
            // 
            this.ClienteCliente.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ClienteCliente.HeaderText = "Cliente";
            this.ClienteCliente.Name = "ClienteCliente";
            this.ClienteCliente.Width = 64;
            // 
            // ClienteNome
            // 
            this.ClienteNome.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ClienteNome.HeaderText = "Nome";
            this.ClienteNome.Name = "ClienteNome";
            this.ClienteNome.Width = 60;
            // 
            // ClienteMorada
            // 
            this.ClienteMorada.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ClienteMorada.HeaderText = "Morada";
            this.ClienteMorada.Name = "ClienteMorada";
            this.ClienteMorada.Width = 68;
            // 
            // tabEncomendas
            // 
            this.tabEncomendas.Controls.Add(this.LstEncomendas);
            this.tabEncomendas.Location = new System.Drawing.Point(4, 22);
            this.tabEncomendas.Name = "tabEncomendas";
            this.tabEncomendas.Size = new System.Drawing.Size(1008, 280);
            this.tabEncomendas.TabIndex = 5;
            this.tabEncomendas.Text = "Encomendas";
            this.tabEncomendas.UseVisualStyleBackColor = true;
            // 
            // LstEncomendas
            // 
            this.LstEncomendas.AllowUserToAddRows = false;
            this.LstEncomendas.AllowUserToDeleteRows = false;
            this.LstEncomendas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LstEncomendas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EncDoc,
            this.EncData,
            this.EncCliente});
            this.LstEncomendas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LstEncomendas.Location = new System.Drawing.Point(0, 0);
            this.LstEncomendas.Name = "LstEncomendas";
            this.LstEncomendas.Size = new System.Drawing.Size(1008, 280);
            this.LstEncomendas.TabIndex = 2;
            // 
            // EncDoc
            // 
            this.EncDoc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EncDoc.HeaderText = "Documento";
            this.EncDoc.Name = "EncDoc";
            this.EncDoc.Width = 87;
            // 
            // EncData
            // 
            this.EncData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EncData.HeaderText = "Data";
            this.EncData.Name = "EncData";
            this.EncData.Width = 55;
            // 
            // EncCliente
            // 
            this.EncCliente.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.EncCliente.HeaderText = "Cliente";
            this.EncCliente.Name = "EncCliente";
            this.EncCliente.Width = 64;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(789, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(235, 24);
            this.label2.TabIndex = 14;
            this.label2.Text = "Elementos já Integrados";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Drarotro.Wordpress.Integration.Properties.Resources.Melribex_XS;
            this.pictureBox1.Location = new System.Drawing.Point(13, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // LblVersao
            // 
            this.LblVersao.AutoSize = true;
            this.LblVersao.Dock = System.Windows.Forms.DockStyle.Right;
            this.LblVersao.Location = new System.Drawing.Point(1189, 0);
            this.LblVersao.Name = "LblVersao";
            this.LblVersao.Size = new System.Drawing.Size(54, 13);
            this.LblVersao.TabIndex = 25;
            this.LblVersao.Text = "LblVersao";
            this.LblVersao.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FrmImportWordpress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1243, 640);
            this.Controls.Add(this.LblVersao);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Tabulador);
            this.Controls.Add(this.chkLogCompleto);
            this.Controls.Add(this.BtnLimparSync);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ChkMarcas);
            this.Controls.Add(this.ChkFamilias);
            this.Controls.Add(this.ChkEncomendas);
            this.Controls.Add(this.ChkClientes);
            this.Controls.Add(this.ChkArtigos);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TxtLog);
            this.Controls.Add(this.BtnIntegrar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmImportWordpress";
            this.Text = "Melribex - Integração WordPress";
            this.groupBox1.ResumeLayout(false);
            this.Tabulador.ResumeLayout(false);
            this.tabArtigos.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstArtigos)).EndInit();
            this.tabFamilias.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstFamilias)).EndInit();
            this.tabSubFamilias.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstSubFamilias)).EndInit();
            this.tabMarcas.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstMarcas)).EndInit();
            this.tabClientes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstClientes)).EndInit();
            this.tabEncomendas.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LstEncomendas)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button BtnIntegrar;
        private System.Windows.Forms.TextBox TxtLog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ChkArtigos;
        private System.Windows.Forms.CheckBox ChkClientes;
        private System.Windows.Forms.CheckBox ChkEncomendas;
        private System.Windows.Forms.CheckBox ChkFamilias;
        private System.Windows.Forms.CheckBox ChkMarcas;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button BtnAtivarMarcas;
        private System.Windows.Forms.Button BtnAtivarFamilias;
        private System.Windows.Forms.Button BtnAtivarArtigos;
        private System.Windows.Forms.Button BtnLimparSync;
        private System.Windows.Forms.CheckBox chkLogCompleto;
        private System.Windows.Forms.TabControl Tabulador;
        private System.Windows.Forms.TabPage tabArtigos;
        private System.Windows.Forms.TabPage tabFamilias;
        private System.Windows.Forms.TabPage tabSubFamilias;
        private System.Windows.Forms.TabPage tabMarcas;
        private System.Windows.Forms.TabPage tabClientes;
        private System.Windows.Forms.TabPage tabEncomendas;
        private System.Windows.Forms.DataGridView LstArtigos;
        private System.Windows.Forms.DataGridView LstFamilias;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoArtigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoDescricao;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoFamilia;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoSubFamilia;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoMarca;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoPVP;
        private System.Windows.Forms.DataGridViewTextBoxColumn Familia;
        private System.Windows.Forms.DataGridViewTextBoxColumn Descricao;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArtigoPVPPromo;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubFamilia;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubFamiliaDescricao;
        private System.Windows.Forms.DataGridView LstSubFamilias;
        private System.Windows.Forms.DataGridView LstMarcas;
        private System.Windows.Forms.DataGridViewTextBoxColumn Marca;
        private System.Windows.Forms.DataGridViewTextBoxColumn MarcaDescricao;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView LstClientes;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClienteCliente;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClienteNome;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClienteMorada;
        private System.Windows.Forms.DataGridView LstEncomendas;
        private System.Windows.Forms.DataGridViewTextBoxColumn EncDoc;
        private System.Windows.Forms.DataGridViewTextBoxColumn EncData;
        private System.Windows.Forms.DataGridViewTextBoxColumn EncCliente;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label LblVersao;
    }
}
