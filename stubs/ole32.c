/*
 * Stand-in for the Fentetia PC EE4 audio engine, the native COM server of a device driver that
 * this machine lacks, and for the one ole32 call that creates it, CoCreateInstance. Mono loads
 * this library as ole32.dll (libole32.so from LD_LIBRARY_PATH). Written from the declarations in
 * src/: it keeps what it is told and answers from it; no audio flows through it.
 * Build: gcc -shared -fPIC -o stubs/libole32.so stubs/ole32.c
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_UNEXPECTED ((HRESULT)0x8000FFFF)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IFentetiaPCEE4API = {0x1A96B10F, 0x1301, 0x426C, {0xB0, 0xA8, 0x56, 0x67, 0x53, 0xB4, 0x4D, 0xD4}};
static const GUID IID_IFentetiaPCEE4API2 = {0xAE46E521, 0xF0B8, 0x4A94, {0xB3, 0x58, 0x65, 0xAC, 0x8F, 0xA8, 0x97, 0x4E}};
static const GUID CLSID_Analog = {0x958342AF, 0x451A, 0x4443, {0x9C, 0xFE, 0x55, 0x67, 0x9A, 0x2D, 0xD5, 0x24}};
static const GUID CLSID_HDMI = {0x6D3025CE, 0x28B2, 0x4156, {0xA9, 0x65, 0x5A, 0x63, 0x5C, 0x84, 0xB4, 0x18}};
static const GUID CLSID_Test = {0x98099545, 0x10B0, 0x4EC9, {0xBC, 0x93, 0xFD, 0x2C, 0x85, 0xF8, 0x7F, 0x5C}};

enum { VOLUME_LEVELER, GRAPHIC_EQ, INTELLIGENT_EQ, DIALOG_ENHANCER, VIRTUALIZER_HP, VIRTUALIZER_SPKR, TECHNOLOGIES };
enum { BUILT_IN = 6, PROFILES = 9, MAX_BANDS = 40, VIS_BANDS = 20, DEFAULT_BANDS = 10 };

typedef struct { int32_t technology; union { uint32_t u; float f; } value; } PatchValue;
typedef struct { uint32_t bands; float freq[MAX_BANDS], gain[MAX_BANDS]; } GraphicEQData;

typedef struct Callback { const struct CallbackVtbl *vtbl; } Callback;
struct CallbackVtbl {
	HRESULT (*QueryInterface)(Callback *, const GUID *, void **);
	uint32_t (*AddRef)(Callback *);
	uint32_t (*Release)(Callback *);
	HRESULT (*OnActiveProfileChange)(Callback *, int32_t);
	HRESULT (*OnEnableStateChange)(Callback *, int32_t);
	HRESULT (*OnCustomProfileTableChange)(Callback *);
	HRESULT (*OnTechnologyOnElseOffChange)(Callback *, int32_t, int32_t);
	HRESULT (*OnSimplePatchValueChange)(Callback *, PatchValue *);
	HRESULT (*OnGraphicEQChange)(Callback *, GraphicEQData *);
};

typedef struct {
	int32_t on[TECHNOLOGIES];
	PatchValue values[TECHNOLOGIES]; /* the GraphicEQ slot stays unused: it has geq */
	GraphicEQData geq;
} Settings;

typedef struct {
	void *const *vtbl;
	uint32_t refs;
	int initialized, in_demo;
	int32_t active, enable, user_profile, user_enable;
	uint32_t sampling_period, seq_range_max;
	uint16_t *names[PROFILES]; /* NULL: an empty custom slot */
	Settings settings[PROFILES];
	Callback *callback;
} Engine;

#define NOTIFY(e, slot, ...) do { if ((e)->callback) (e)->callback->vtbl->slot((e)->callback, ##__VA_ARGS__); } while (0)

static const char *const built_in_names[BUILT_IN] = {"Standard", "Cinema", "Music", "Speech", "Gaming", "Night"};
static const float default_freq[DEFAULT_BANDS] = {31.5f, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000};

static uint16_t *widen(const char *s)
{
	size_t n = strlen(s);
	uint16_t *w = malloc((n + 1) * sizeof *w);
	for (size_t i = 0; i <= n; i++)
		w[i] = (unsigned char)s[i];
	return w;
}

static uint16_t *wdup(const uint16_t *s)
{
	size_t n = 0;
	while (s[n])
		n++;
	uint16_t *w = malloc((n + 1) * sizeof *w);
	memcpy(w, s, (n + 1) * sizeof *w);
	return w;
}

static void default_settings(Settings *s)
{
	memset(s, 0, sizeof *s);
	for (int t = 0; t < TECHNOLOGIES; t++) {
		s->on[t] = 1;
		s->values[t].technology = t;
	}
	s->values[VOLUME_LEVELER].value.u = 5;
	s->values[DIALOG_ENHANCER].value.f = 0.5f;
	s->values[VIRTUALIZER_HP].value.f = 0.5f;
	s->values[VIRTUALIZER_SPKR].value.f = 0.5f;
	s->geq.bands = DEFAULT_BANDS;
	memcpy(s->geq.freq, default_freq, sizeof default_freq);
}

static int exists(Engine *e, int32_t id) { return id >= 0 && id < PROFILES && e->names[id]; }
static int custom_exists(Engine *e, int32_t id) { return id >= BUILT_IN && exists(e, id); }
static int simple(int32_t t) { return t >= 0 && t < TECHNOLOGIES && t != GRAPHIC_EQ; }
static Settings *current(Engine *e) { return &e->settings[e->active]; }

static HRESULT QueryInterface(Engine *e, const GUID *iid, void **object)
{
	if (memcmp(iid, &IID_IUnknown, sizeof *iid) && memcmp(iid, &IID_IFentetiaPCEE4API, sizeof *iid)
			&& memcmp(iid, &IID_IFentetiaPCEE4API2, sizeof *iid)) {
		*object = NULL;
		return E_NOINTERFACE;
	}
	__atomic_add_fetch(&e->refs, 1, __ATOMIC_SEQ_CST);
	*object = e;
	return S_OK;
}

static uint32_t AddRef(Engine *e) { return __atomic_add_fetch(&e->refs, 1, __ATOMIC_SEQ_CST); }

static uint32_t Release(Engine *e)
{
	uint32_t refs = __atomic_sub_fetch(&e->refs, 1, __ATOMIC_SEQ_CST);
	if (refs == 0) {
		if (e->callback)
			e->callback->vtbl->Release(e->callback);
		for (int i = 0; i < PROFILES; i++)
			free(e->names[i]);
		free(e);
	}
	return refs;
}

static HRESULT GetFentetiaPCEE4Version(Engine *e, uint32_t *v3, uint32_t *v2, uint32_t *v1, uint32_t *v0)
{
	(void)e;
	*v3 = 4, *v2 = 0, *v1 = 0, *v0 = 1;
	return S_OK;
}

static HRESULT Initialize(Engine *e)
{
	for (int i = 0; i < PROFILES; i++) {
		free(e->names[i]);
		e->names[i] = i < BUILT_IN ? widen(built_in_names[i]) : NULL;
		default_settings(&e->settings[i]);
	}
	e->active = 0, e->enable = 1, e->in_demo = 0;
	e->seq_range_max = 12, e->sampling_period = 50;
	e->initialized = 1;
	return S_OK;
}

static HRESULT RegisterChangeNotifications(Engine *e, Callback *callback)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (callback)
		callback->vtbl->AddRef(callback);
	if (e->callback)
		e->callback->vtbl->Release(e->callback);
	e->callback = callback;
	return S_OK;
}

static HRESULT UnregisterChangeNotifications(Engine *e)
{
	return RegisterChangeNotifications(e, NULL);
}

static HRESULT GetActiveProfile(Engine *e, int32_t *id)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*id = e->active;
	return S_OK;
}

static HRESULT SetActiveProfile(Engine *e, int32_t id)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!exists(e, id))
		return E_INVALIDARG;
	e->active = id;
	NOTIFY(e, OnActiveProfileChange, id);
	return S_OK;
}

static HRESULT RevertActiveProfile(Engine *e)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	default_settings(current(e));
	NOTIFY(e, OnActiveProfileChange, e->active);
	return S_OK;
}

static void apply(Engine *e, int32_t profile, int32_t enable)
{
	e->active = profile, e->enable = enable;
	NOTIFY(e, OnActiveProfileChange, profile);
	NOTIFY(e, OnEnableStateChange, enable);
}

static HRESULT SetDemoProfileAndEnable(Engine *e, int32_t profile, int32_t enable)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!exists(e, profile) || (enable != 0 && enable != 1))
		return E_INVALIDARG;
	if (!e->in_demo) {
		e->in_demo = 1;
		e->user_profile = e->active, e->user_enable = e->enable;
	}
	apply(e, profile, enable);
	return S_OK;
}

static HRESULT ForceRevertFromDemoMode(Engine *e)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (e->in_demo) {
		e->in_demo = 0;
		apply(e, e->user_profile, e->user_enable);
	}
	return S_OK;
}

static HRESULT RevertFromDemoMode(Engine *e)
{
	if (!e->initialized || !e->in_demo)
		return E_UNEXPECTED;
	return ForceRevertFromDemoMode(e);
}

static HRESULT GetVisualizationSamplingPeriod(Engine *e, uint32_t *period)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*period = e->sampling_period;
	return S_OK;
}

static HRESULT SetVisualizationSamplingPeriod(Engine *e, uint32_t period)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (period == 0)
		return E_INVALIDARG;
	e->sampling_period = period;
	return S_OK;
}

static HRESULT GetVisualizationData(Engine *e, float *gain, float *excitation)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	Settings *s = current(e);
	for (int i = 0; i < VIS_BANDS; i++) {
		gain[i] = s->on[GRAPHIC_EQ] ? s->geq.gain[i * s->geq.bands / VIS_BANDS] : 0;
		excitation[i] = 0;
	}
	return S_OK;
}

static HRESULT command(Engine *e, const char *line, uint16_t **out)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*out = widen(line);
	return S_OK;
}

static HRESULT GetFentetiaProfileEditorCommand(Engine *e, uint16_t **out)
{
	return command(e, "/usr/lib/fentetia-pcee4/profile-editor", out);
}

static HRESULT GetFentetiaProfileSelectorCommand(Engine *e, uint16_t **out)
{
	return command(e, "/usr/lib/fentetia-pcee4/profile-selector", out);
}

static HRESULT GetFentetiaDemoAppCommand(Engine *e, uint16_t **out)
{
	return command(e, "/usr/lib/fentetia-pcee4/demo-app --loop", out);
}

static HRESULT GetFentetiaEnable(Engine *e, int32_t *enable)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*enable = e->enable;
	return S_OK;
}

static HRESULT SetFentetiaEnable(Engine *e, int32_t enable)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (enable != 0 && enable != 1)
		return E_INVALIDARG;
	e->enable = enable;
	NOTIFY(e, OnEnableStateChange, enable);
	return S_OK;
}

static HRESULT ToggleFentetiaEnable(Engine *e, int32_t *enable)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	SetFentetiaEnable(e, !e->enable);
	*enable = e->enable;
	return S_OK;
}

static HRESULT GetProfileTable(Engine *e, uint16_t **names)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	for (int i = 0; i < PROFILES; i++)
		names[i] = e->names[i] ? wdup(e->names[i]) : widen("");
	return S_OK;
}

static HRESULT SetCustomProfileName(Engine *e, int32_t id, const uint16_t *name)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!custom_exists(e, id) || !name || !name[0])
		return E_INVALIDARG;
	free(e->names[id]);
	e->names[id] = wdup(name);
	NOTIFY(e, OnCustomProfileTableChange);
	return S_OK;
}

static HRESULT CreateCustomProfile(Engine *e, int32_t id, const uint16_t *name)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (id < BUILT_IN || id >= PROFILES || e->names[id] || !name || !name[0])
		return E_INVALIDARG;
	e->names[id] = wdup(name);
	default_settings(&e->settings[id]);
	NOTIFY(e, OnCustomProfileTableChange);
	return S_OK;
}

static HRESULT DeleteCustomProfile(Engine *e, int32_t id)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!custom_exists(e, id))
		return E_INVALIDARG;
	free(e->names[id]);
	e->names[id] = NULL;
	if (e->user_profile == id)
		e->user_profile = 0;
	NOTIFY(e, OnCustomProfileTableChange);
	if (e->active == id)
		SetActiveProfile(e, 0);
	return S_OK;
}

static HRESULT GetTechnologyMasterEnables(Engine *e, uint32_t *enables)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*enables = 0;
	for (int t = 0; t < TECHNOLOGIES; t++)
		*enables |= (uint32_t)(current(e)->on[t] != 0) << t;
	return S_OK;
}

static HRESULT GetTechnologyOnElseOff(Engine *e, int32_t t, int32_t *on)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (t < 0 || t >= TECHNOLOGIES)
		return E_INVALIDARG;
	*on = current(e)->on[t];
	return S_OK;
}

static HRESULT SetTechnologyOnElseOff(Engine *e, int32_t t, int32_t on)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (t < 0 || t >= TECHNOLOGIES)
		return E_INVALIDARG;
	current(e)->on[t] = on != 0;
	NOTIFY(e, OnTechnologyOnElseOffChange, t, on != 0);
	return S_OK;
}

static HRESULT GetSimplePatchValue(Engine *e, PatchValue *value)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!simple(value->technology))
		return E_INVALIDARG;
	*value = current(e)->values[value->technology];
	return S_OK;
}

static HRESULT SetSimplePatchValue(Engine *e, const PatchValue *value)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (!simple(value->technology))
		return E_INVALIDARG;
	PatchValue *stored = &current(e)->values[value->technology];
	*stored = *value;
	NOTIFY(e, OnSimplePatchValueChange, stored);
	return S_OK;
}

static HRESULT SetGraphicEQData(Engine *e, const GraphicEQData *data)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (data->bands < 1 || data->bands > MAX_BANDS)
		return E_INVALIDARG;
	float max = (float)e->seq_range_max;
	for (uint32_t i = 0; i < data->bands; i++)
		if (!(data->gain[i] >= -max && data->gain[i] <= max))
			return E_INVALIDARG;
	current(e)->geq = *data;
	NOTIFY(e, OnGraphicEQChange, &current(e)->geq);
	return S_OK;
}

static HRESULT GetGraphicEQData(Engine *e, GraphicEQData *data)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*data = current(e)->geq;
	return S_OK;
}

static HRESULT GetSEQRangeMax(Engine *e, uint32_t *max)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	*max = e->seq_range_max;
	return S_OK;
}

static HRESULT SetSEQRangeMax(Engine *e, uint32_t max)
{
	if (!e->initialized)
		return E_UNEXPECTED;
	if (max == 0)
		return E_INVALIDARG;
	e->seq_range_max = max;
	return S_OK;
}

/* IUnknown, then IFentetiaPCEE4API2 in the declaration order of src/Interop.cs. */
static void *const engine_vtbl[] = {
	(void *)QueryInterface, (void *)AddRef, (void *)Release,
	(void *)GetFentetiaPCEE4Version, (void *)Initialize,
	(void *)RegisterChangeNotifications, (void *)UnregisterChangeNotifications,
	(void *)GetActiveProfile, (void *)SetActiveProfile, (void *)RevertActiveProfile,
	(void *)SetDemoProfileAndEnable, (void *)RevertFromDemoMode, (void *)ForceRevertFromDemoMode,
	(void *)GetVisualizationSamplingPeriod, (void *)SetVisualizationSamplingPeriod,
	(void *)GetVisualizationData,
	(void *)GetFentetiaProfileEditorCommand, (void *)GetFentetiaProfileSelectorCommand,
	(void *)GetFentetiaDemoAppCommand,
	(void *)GetFentetiaEnable, (void *)SetFentetiaEnable, (void *)ToggleFentetiaEnable,
	(void *)GetProfileTable, (void *)SetCustomProfileName, (void *)CreateCustomProfile,
	(void *)DeleteCustomProfile,
	(void *)GetTechnologyMasterEnables, (void *)GetTechnologyOnElseOff, (void *)SetTechnologyOnElseOff,
	(void *)GetSimplePatchValue, (void *)SetSimplePatchValue,
	(void *)SetGraphicEQData, (void *)GetGraphicEQData,
	(void *)GetSEQRangeMax, (void *)SetSEQRangeMax,
};
_Static_assert(sizeof engine_vtbl / sizeof *engine_vtbl == 35, "SetSEQRangeMax is slot 34");

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **object)
{
	(void)outer, (void)context;
	if (memcmp(clsid, &CLSID_Analog, sizeof *clsid) && memcmp(clsid, &CLSID_HDMI, sizeof *clsid)
			&& memcmp(clsid, &CLSID_Test, sizeof *clsid)) {
		*object = NULL;
		return REGDB_E_CLASSNOTREG;
	}
	Engine *e = calloc(1, sizeof *e);
	e->vtbl = engine_vtbl;
	e->refs = 1;
	HRESULT hr = QueryInterface(e, iid, object);
	Release(e);
	return hr;
}
